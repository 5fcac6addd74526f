/*
 * Holds a read-only parameter definition record and a project class that plugs the RAMSES database
 * object into the shared project base, with all other project behaviour coming from ProjectBase.
 */
using System.Windows;
using System.Xml.XPath;
using SatmonPageEditor.Commands;
using SatmonPageEditor.Models;
using SatmonPageEditor.Project.TDX;
using SatmonPageEditor.Utils;
using Microsoft.Win32;

namespace SatmonPageEditor.Project.RAMSES;

public struct ParamDef : IParamDef
{
    readonly string mName;
    readonly string mMnemonic;
    readonly string mDescription;
    readonly string mSubsystem;
    readonly string mUnit;

    /// <summary>
    /// A null description or unit becomes an empty string, so those properties never return null;
    /// name, mnemonic and subsystem are stored as given, nulls included.
    /// </summary>
    public ParamDef(string name, string mnemonic, string description, string subsystem, string unit)
    {
        mName = name;
        mMnemonic = mnemonic;
        if (description != null)
            mDescription = description;
        else
            mDescription = string.Empty;
        mSubsystem = subsystem;
        if (unit != null)
            mUnit = unit;
        else
            mUnit = string.Empty;
    }

    public string Name => mName;
    public string Mnemonic => mMnemonic;
    public string Description => mDescription;
    public string Subsystem => mSubsystem;
    public string Unit => mUnit;
}

class Project : ProjectBase
{
    public Project()
    {
        mDatabase = RAMSES.Database.Instance;
    }
}
