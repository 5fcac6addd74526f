using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Collections.Specialized;

namespace SatmonPageEditor.Project.EPS
{
	/// <summary>
	/// Parses a .lis database into telemetry points, global variables,
	/// command definitions and spacecraft subsystems.
	/// </summary>
	internal class LISDatabase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public LISDatabase()
		{
		}
	
		/// <summary>
		/// Reads a .lis database
		/// </summary>
		public virtual void LoadLIS(Stream database)
		{
			LoadLIS(database, ReadDatabaseType.All);
		}

		/// <summary>
		/// Reads a .lis database, specifying which parts to be read.
		/// </summary>
		/// <param name="database">the database Stream</param>
		/// <param name="Type">the database info types.</param>
		public virtual void LoadLIS(Stream database, ReadDatabaseType Type)
		{
			// store the readtype for use in the other functions
			mReadType = Type;
         mLISReader = new StreamReader(database);
			mReadLine = true;
			bool readingDI = false;

         //reset ParameterID
         mParameterID = 0;

			// Each pass hands the same current line to every enabled section reader. A reader that
			// matches its own tag consumes its following lines itself and leaves mLine on its last
			// line, so the next pass starts after it.
			while (mLISReader.Peek() >= 0)
			{
				// When mReadLine is false, the current line is kept and processed again.
				// ReadSpacecraftSystems clears it when its member loop has already read the line
				// after a system.
				if ( mReadLine )
				{
					mLine = mLISReader.ReadLine();
					mNLines++;
				}
				// by default, we read on successful branch (except for SAS)
				mReadLine = true;
				// The info section is parsed at most once per load. Once readingDI is true, later
				// [DATABASE_INFO] lines are ignored.
				if ( !readingDI && ( (Type & ReadDatabaseType.DatabaseInfo) > 0) )
					readingDI = ReadDatabaseInfo();
				if ( (Type & ReadDatabaseType.CMDDefinitions) > 0)
				{
					ReadCMDDefinitions();
				}
				if ( (Type & ReadDatabaseType.TLMPoints) > 0)
				{
					ReadTLMPoints();
				}
				if ( (Type & ReadDatabaseType.GlobalVariables) > 0)
				{
					ReadGlobalVariables();
				}
				if ( (Type & ReadDatabaseType.SpacecraftSystems) > 0)
				{
					ReadSpacecraftSystems();
				}
			}
			// The subsystem links can only be built after the whole file is read. Telemetry
			// members are looked up by name, so points declared after their system still resolve.
			mLISReader.Close();
			// now lets process the subsystem info:
			foreach (string name in marrSpacecraftSubSystems.Keys)
			{
				SubSystemInfo SSI = (SubSystemInfo)marrSpacecraftSubSystems[name];
				ArrayList directSubSystems = new ArrayList();
				foreach(SubSystemMember sm in SSI.SubSystems)
				{
					if ( sm.Type == "TELEMETRY")
					{
						// A member naming an unknown point gets id -1, and all such members share
						// that one key.
						int id = ParameterNameToParameterID(sm.Name);
						mDicTLMPointIDToSubSystemName[id] = SSI.Name;
					}
					else if ( sm.Type == "SC_SUBSYSTEM")
					{
						// Each child keeps only one parent. If a child is listed under several
						// systems, the last one processed wins.
						mDicParentSubSystems[sm.Name] = SSI.Name;
						directSubSystems.Add(sm.Name);
					}
				}
				if (directSubSystems.Count > 0)
				{
					mDicChildSubSystems[SSI.Name] = (string[])directSubSystems.ToArray(typeof(string));
				}
			}
			// The roots are collected from the parent values only. A system that is never anyone's
			// child and has no children never appears in RootSubSysNames.
			foreach(string subsys in mDicParentSubSystems.Values)
			{
				string rootname = GetRootSubSysName(subsys);
				// The HybridDictionary is used as a set, so the null value carries no meaning and
				// duplicate roots collapse.
				mRootSubSysNames[rootname] = null;
			}

		}


		/// <summary>
		/// Reads a database info section
		/// </summary>
		/// <returns></returns>
		private bool ReadDatabaseInfo()
		{
			// Expects four consecutive lines: the tag with DB_TYPE, then DATABASE_NAME, then
			// SPACECRAFT and SCENARIO together, then DB_RELEASE and DB_LEVEL.
			if ( mLine != null)
			{
				int startpos;
				int endpos = -1;
				mLine = mLine.Trim();
				if (mLine.StartsWith("[DATABASE_INFO]"))
				{
					// DB_TYPE
					string ItemToFind = "DB_TYPE";
					string ItemValue = "";
					startpos = mLine.IndexOf(ItemToFind);
					if ( startpos >= 0)
					{
						// The +1 skips the separator after the keyword. For example, "DB_TYPE X;"
						// yields "X".
						startpos = startpos + 1 + ItemToFind.Length;
						endpos = mLine.IndexOf(";");
						ItemValue = mLine.Substring(startpos, endpos - startpos);
					}
					mDatabaseInfo.Type= ItemValue;
					mLine = mLISReader.ReadLine();
					mNLines++;
					mLine = mLine.Trim();
					// db name
					string DBName = "";
					if (mLine.StartsWith("DATABASE_NAME"))
					{
						startpos = mLine.IndexOf('"');
						startpos++;
						endpos = mLine.IndexOf('"', startpos);
						DBName = mLine.Substring(startpos, endpos - startpos);
					}
					mDatabaseInfo.Name = DBName;
					mLine = mLISReader.ReadLine();
					mNLines++;
					mLine = mLine.Trim();
					// spacecraft
					string SCName = "";
					if (mLine.StartsWith("SPACECRAFT"))
					{
						startpos = mLine.IndexOf('"');
						startpos++;
						endpos = mLine.IndexOf('"', startpos);
						SCName = mLine.Substring(startpos, endpos - startpos);
					}
					mDatabaseInfo.Spacecraft = SCName;
					// scenario
					string Scenario = "";
					ItemToFind = "SCENARIO";
					startpos = mLine.IndexOf(ItemToFind);
					if ( startpos >= 0)
					{
						startpos = mLine.IndexOf('"', startpos);
						startpos++;
						endpos = mLine.IndexOf('"', startpos);
						Scenario = mLine.Substring(startpos, endpos - startpos);
					}
					mDatabaseInfo.Scenario = Scenario;
					mLine = mLISReader.ReadLine();
					mNLines++;
					mLine = mLine.Trim();
					// release and level
					string Release = "";
					ItemToFind = "DB_RELEASE";
					string ItemToFind2 = "DB_LEVEL";
					startpos = mLine.IndexOf(ItemToFind);
					if ( startpos >= 0)
					{
						startpos = startpos + 1 + ItemToFind.Length;
						endpos = mLine.IndexOf(ItemToFind2);
						// endpos ends one character before DB_LEVEL, which drops the separator in
						// front of it.
						endpos--;
						Release = mLine.Substring(startpos, endpos - startpos);
					}
					// A missing DB_RELEASE leaves Release empty, and int.Parse then throws.
					mDatabaseInfo.Release = int.Parse(Release);
					string Level = "";
					// The level scan starts from the end of the release value. This relies on
					// DB_LEVEL following DB_RELEASE on the same line.
					startpos = endpos;
					if ( startpos >= 0)
					{
						startpos = startpos + 1 + ItemToFind2.Length;
						Level = mLine.Substring(startpos);
					}
					mDatabaseInfo.Level = int.Parse(Level);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Reads any command definitions into the Master Command Definitions structure.
		/// Should be given a line containing the [CMD_DEFINITION] token as a first parameter.
		/// Returns true if we have successfully processed a CMD structure. This allows the calling
		/// routines to read and write to the file as necessary.
		/// </summary>
		/// <returns></returns>
		private bool ReadCMDDefinitions()
		{
			if (mLine != null)
			{
				int pos;
				// IndexOf matches the tag anywhere in the line, unlike the StartsWith checks in
				// the other readers.
				pos = mLine.IndexOf("[CMD_DEFINITION]", 0, mLine.Length);
				if (pos>-1)
				{
					// we have a mnemonic
							
					CommandDefinitionInfo CMD = new CommandDefinitionInfo();
					String strMnemonic = "";
					
					int mnemonicPos = mLine.IndexOf("CMD_MNEMONIC",pos, mLine.Length - pos);
					
					if (mnemonicPos>pos)
					{
						// we have a mnemonic
						int MnemStart = mLine.IndexOf('\"', mnemonicPos, mLine.Length - mnemonicPos);
						if (MnemStart>-1)
						{
							int MnemEnd = mLine.IndexOf('\"',MnemStart + 1, mLine.Length - MnemStart - 1);
							if (MnemEnd > -1)
							{
								strMnemonic = mLine.Substring(MnemStart + 1,MnemEnd - MnemStart - 1);
								CMD.Mnemonic = strMnemonic;
							}
						}
					}
					// The following three lines are consumed unconditionally, in this order:
					// description, critical flag, alias. This happens even if those keys are
					// absent.
					mLine = mLISReader.ReadLine();
					mNLines++;
							
					String strDescription= "";
					pos = mLine.IndexOf("CMD_DESCRIPTION",0,mLine.Length);
					if (pos>-1)
					{
						int DescStart = mLine.IndexOf('\"', pos, mLine.Length - pos);
						if (DescStart>-1)
						{
							int DescEnd = mLine.IndexOf('\"',DescStart + 1, mLine.Length - DescStart - 1);
							if (DescEnd > -1)
							{
								strDescription = mLine.Substring(DescStart + 1,DescEnd - DescStart - 1);
								CMD.Description = strDescription;
							}
						}
					}
					mLine = mLISReader.ReadLine();
					mNLines++;

					String Critical = "";
					int Critstart = mLine.IndexOf("CRITICAL_CMD", 0, mLine.Length);
					int Critend = mLine.IndexOf("PROTECTED", 0, mLine.Length);
					// The flag is read only when CRITICAL_CMD appears before PROTECTED. If
					// PROTECTED is absent, Critend is -1 and Critical stays empty.
					if ((Critstart>-1) && (Critstart<Critend))
					{
						int YPos = 0;
						int NPos = 0;
						int GetPos = 0;
						YPos = mLine.IndexOf("Y", Critstart, Critend - Critstart);
						NPos = mLine.IndexOf("N", Critstart, Critend - Critstart);
						// Y takes precedence over N. If neither is found, GetPos stays 0 and the
						// first character of the line is taken.
						if (YPos>-1)
						{
							GetPos = YPos;
						}
						else if (NPos>-1)
						{
							GetPos = NPos;
						}
						Critical = mLine.Substring(GetPos,1);
					}
					CMD.Critical = Critical;

					mLine = mLISReader.ReadLine();
					mNLines++;

					String AliasMnemonic = "";
					pos = mLine.IndexOf("ALIAS_MNEMONIC",0,mLine.Length);
					if (pos > -1)
					{
						int MnemStart = mLine.IndexOf('\"', pos, mLine.Length - pos);
						if (MnemStart>-1)
						{
							int MnemEnd = mLine.IndexOf('\"',MnemStart + 1, mLine.Length - MnemStart - 1);
							if (MnemEnd > -1)
							{
								AliasMnemonic = mLine.Substring(MnemStart + 1,MnemEnd - MnemStart - 1);
							}
						}
					}
					CMD.AliasMnemonic = AliasMnemonic;
					marrCMDDefinitions.Add(CMD);
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Reads the telemetry point definitions into the Master Lists.
		/// Should be given a line containing the [TLM_POINT] token as a first parameter.
		/// </summary>
		/// <returns></returns>
		private bool ReadTLMPoints()
		{
			int LowCode;
			int HighCode;
			string StateString;
			int pos;
			ArrayList stateCodes = new ArrayList();
			StateCodeTableEntry sce = null;
			if (mLine != null)
			{
				mLine = mLine.Trim();
				if (mLine.StartsWith("[TLM_POINT]"))
				{
					// we have a mnemonic

					// Figure out where we want to put the data in the
					// Telemetry Point Information structure.
					TLMPointInfo TPI = new TLMPointInfo();
					// The point is remembered so that a following [TLM_STATE_CONTEXT] block can
					// attach its state table to it.
					mCurrentTP = TPI;
					
					string strMnemonic = "";
					// Mnemonic
					pos = mLine.IndexOf("TLM_MNEMONIC");
					mLine = mLine.Substring(pos);
					pos = mLine.IndexOf('"');
					mLine = mLine.Substring(pos+1);
					pos = mLine.IndexOf('"');
					strMnemonic = mLine.Substring(0,pos);
					TPI.Mnemonic = strMnemonic;


					string strConversion = "";
					// Conversion
					pos = mLine.IndexOf("TLM_CONVERSION");
					// 15 is the length of "TLM_CONVERSION" plus one separator.
					mLine = mLine.Substring(pos+15);
					pos = mLine.IndexOf(";");
					strConversion = mLine.Substring(0,pos);
					// Enum.Parse throws if the value is not a TLMConversionType name.
					TPI.Conversion=(TLMConversionType) Enum.Parse(typeof(TLMConversionType), strConversion);

					mLine = mLISReader.ReadLine();
					mNLines++;
					mLine = mLine.Trim();
					
					// alias mnemonic can be present
					string alias = "";
                  if (mLine.StartsWith("ALIAS_MNEMONIC"))
					{
						// Mnemonic
						pos = mLine.IndexOf('"');
						mLine = mLine.Substring(pos+1);
						pos = mLine.IndexOf('"');
						alias = mLine.Substring(0,pos);
					}
					else
					{
						alias = "";
					}
					TPI.AliasMnemonic = alias;

					// Description
					mLine = mLISReader.ReadLine();
					mNLines++;
					mLine = mLine.Trim();
					pos = mLine.IndexOf('"');
					mLine = mLine.Substring(pos+1);
					pos = mLine.IndexOf('"');
					string strDescription = mLine.Substring(0,pos);
					TPI.Description = strDescription;
					mLine = mLISReader.ReadLine();
					mNLines++;
					
					// TLM Type
					pos = mLine.IndexOf("TLM_TYPE");
					// The offsets 8 and 9 below are the lengths of "TLM_TYPE" and "DATA_SIZE".
					// TLM_TYPE must be followed by a space.
					mLine = mLine.Substring(pos+8).Trim();
					pos = mLine.IndexOf(' ');
					string strType = mLine.Substring(0,pos);
					TPI.TLMType = strType;


					// Data Size
					pos = mLine.IndexOf("DATA_SIZE");
					mLine = mLine.Substring(pos+9).Trim();
					pos = mLine.IndexOf(';');
					mLine = mLine.Substring(0,pos).Trim();
					int iDataSize = int.Parse(mLine);
					TPI.DataSize = iDataSize;
					mLine = mLISReader.ReadLine();
					mNLines++;

					// Units
					mLine = mLine.Trim();
					string strUnits = "";
					if (mLine.IndexOf("TLM_UNITS") >= 0)
					{
						pos = mLine.IndexOf('"');
						mLine = mLine.Substring(pos+1);
						pos = mLine.IndexOf('"');
						strUnits = mLine.Substring(0,pos);
					
						// Check for invalid unit strings
						if (strUnits == "?C")
						{
							strUnits = strUnits.Replace("?","");
						}
					}
					TPI.Units = strUnits;
					
					// Telemetry points and global variables share one ID counter. IDs start at 1
					// for each load and are never reused.
					mParameterID++;
					TPI.ID = mParameterID;
					// Hashtable.Add throws on a duplicate key, so a mnemonic repeated anywhere in
					// the file aborts the load.
					mdicTLMPoints.Add(TPI.ID, TPI);
					mdicParameterIds.Add(TPI.Mnemonic.ToUpper(),TPI.ID);
					if (TPI.AliasMnemonic != string.Empty)
					{
						mdicAliasToParamID[TPI.AliasMnemonic.ToUpper()] = TPI.ID;
					}
					return true;
				}
			}
			// This branch is reached when the line is not a point. It has no null check, so if the
			// earlier check failed on null, mLine.StartsWith throws.
			if (mLine.StartsWith("[TLM_STATE_CONTEXT]"))
			{
				mLine = mLISReader.ReadLine();
				mNLines++;
				mLine = mLine.Trim();
				stateCodes.Clear();
				// Reads until a blank line or the closing [TLM_STATE_CONTEXT] tag. ReadLine
				// returns null at end of file, and Trim on null throws.
				while (mLine != string.Empty && !mLine.StartsWith("[TLM_STATE_CONTEXT]"))
				{
					if (mLine.StartsWith("[TLM_STATE]"))
					{
						pos = mLine.IndexOf("STATE_LOW");
						mLine = mLine.Substring(pos+9).Trim();
						pos = mLine.IndexOf(' ');
						LowCode = int.Parse(mLine.Substring(0,pos));
						pos = mLine.IndexOf("STATE_HIGH");
						mLine = mLine.Substring(pos+10).Trim();
						// The high code is terminated by ";;". For example, "STATE_LOW 0
						// STATE_HIGH 3;;" gives the range 0 to 3.
						pos = mLine.IndexOf(";;");
						HighCode = int.Parse(mLine.Substring(0,pos));
						mLine = mLISReader.ReadLine();
						mNLines++;
						mLine = mLine.Trim();
						pos = mLine.IndexOf("\"");
						mLine = mLine.Substring(pos+1);
						pos = mLine.IndexOf("\"");
						StateString = mLine.Substring(0, pos);
						sce = new StateCodeTableEntry();
						sce.HighCode = HighCode;
						sce.LowCode = LowCode;
						sce.StateString = StateString;
						stateCodes.Add(sce);
					}
					mLine = mLISReader.ReadLine();
					mNLines++;
					mLine = mLine.Trim();
				}
				if (stateCodes.Count > 0)
				{
					// Entries attach to the last point read. A context block before any point
					// throws on the null mCurrentTP.
					mCurrentTP.StateCodeTable = (StateCodeTableEntry[])stateCodes.ToArray(typeof(StateCodeTableEntry));
				}
			}
			// This always returns false, even after a state context has been consumed.
			return false;
		}

		/// <summary>
		/// Reads the global variable definitions into the Master Lists.
		/// Should be given a line containing the [GLOBAL_VAR] token as a first parameter.
		/// </summary>
		/// <returns></returns>
		private bool ReadGlobalVariables()
		{
			if (mLine != null)
			{
				int startpos;
				int endpos;
				mLine = mLine.Trim();
				if (mLine.StartsWith("[GLOBAL_VAR]"))
				{
					// create a new structure
					GlobalVariableInfo gvi = new GlobalVariableInfo();
					
					// Mnemonic
					string strItemToFind = "VAR_NAME";
					string strValue = "";
					startpos = mLine.IndexOf(strItemToFind);
					if ( startpos >= 0)
					{
						startpos = mLine.IndexOf('"',startpos);
						startpos++;
						endpos = mLine.IndexOf('"', startpos);
						strValue = mLine.Substring(startpos, endpos - startpos);
					}
					gvi.Name = strValue;
					// Description
					strItemToFind = "VAR_DESCRIPTION";
					strValue = "";
					startpos = mLine.IndexOf(strItemToFind);
					if ( startpos >= 0)
					{
						startpos = mLine.IndexOf('"',startpos);
						startpos++;
						endpos = mLine.IndexOf('"', startpos);
						strValue = mLine.Substring(startpos, endpos - startpos);
					}
					gvi.Description = strValue;

					mLine = mLISReader.ReadLine();
					mNLines++;
					mLine = mLine.Trim();
					
					// Period

					String period="PERIOD";
					string strPeriod = "";
					startpos = mLine.IndexOf(period);
					if (startpos >= 0)
					{
						startpos = startpos + 1 + period.Length;
						endpos = mLine.IndexOf(";");
						strPeriod = mLine.Substring(startpos, endpos - startpos);
					} 
					
					// Default the period to 5 seconds if none is given.
					if (strPeriod == "")
					{
						strPeriod = "5";
					}
					gvi.Period = int.Parse(strPeriod);

					mParameterID++;
					gvi.ID = mParameterID;
					mdicGlobalVars.Add(gvi.ID, gvi);
					// Global variable names share the key space with telemetry mnemonics. A name
					// that collides with a mnemonic throws.
					mdicParameterIds.Add(gvi.Name.ToUpper(), gvi.ID);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Reads all of the SC_SYSTEM entries into the master list of subsytem definitions. Applications will need to
		/// clear the list after each database is read to prevent duplicates from showing up.
		/// </summary>
		/// <returns></returns>
		private bool ReadSpacecraftSystems()
		{
			// There is no null check here, unlike the other readers.
			if (mLine.StartsWith("[SC_SYSTEM]"))
			{
				int startpos;
				int endpos;

				// create a new structure
				SubSystemInfo ssi = new SubSystemInfo();

				// SystemName
				string strItemToFind = "NAME";
				string strValue = "";
				startpos = mLine.IndexOf(strItemToFind);
				if ( startpos >= 0)
				{
					startpos = mLine.IndexOf('"',startpos);
					startpos++;
					endpos = mLine.IndexOf('"', startpos);
					strValue = mLine.Substring(startpos, endpos - startpos);
				}
				ssi.Name = strValue;
				
				// Description
				strItemToFind = "DESCRIPTION";
				strValue = "";
				startpos = mLine.IndexOf(strItemToFind);
				if ( startpos >= 0)
				{
					startpos = mLine.IndexOf('"',startpos);
					startpos++;
					endpos = mLine.IndexOf('"', startpos);
					strValue = mLine.Substring(startpos, endpos - startpos);
				}
				ssi.Description = strValue;

				mLine = mLISReader.ReadLine();
				mNLines++;
				mLine = mLine.Trim();

				// find the system_value
				if (mLine.StartsWith("[SYSTEM_VALUE]"))
				{
					mLine = mLISReader.ReadLine();
					mNLines++;
					mLine = mLine.Trim();

					// now process the subsystem entries, which may be multiple
					while (mLine.StartsWith("[SUBSYSTEM]"))
					{
						// create a new structure
						SubSystemMember ssm = new SubSystemMember();

						// SubSystemName
						string SSName = "";
						strItemToFind = "NAME";
						startpos = mLine.IndexOf(strItemToFind);
						if ( startpos >= 0)
						{
							startpos = mLine.IndexOf('"',startpos);
							startpos++;
							endpos = mLine.IndexOf('"', startpos);
							SSName = mLine.Substring(startpos, endpos - startpos);
						}
						ssm.Name = SSName;

						// Type
						string Item = "TYPE";
						string ItemValue = "";
						startpos = mLine.IndexOf(Item);
						if ( startpos >= 0)
						{
							// TYPE runs to the end of the line after one separator. Trailing
							// characters become part of the value compared with "TELEMETRY" and
							// "SC_SUBSYSTEM".
							startpos = startpos + 1 + Item.Length;
							endpos = mLine.Length;
							ItemValue = mLine.Substring(startpos, endpos - startpos);
						}
						ssm.Type= ItemValue;
						
						// add to our list
						ssi.SubSystems.Add(ssm);						
						mLine = mLISReader.ReadLine();
						mNLines++;
						mLine = mLine.Trim();
					}
				}
				// SortedList.Add throws on a duplicate system name. The list is keyed by name, so
				// SpacecraftSubSystems returns the systems sorted by name.
				marrSpacecraftSubSystems.Add(ssi.Name, ssi);
				// The member loop stops on the line after the system, such as the next system's
				// header or a [TLM_POINT]. Keeping that line lets the next pass parse it instead
				// of skipping it.
				mReadLine = false;
			}
			return true;
		}

		/// <summary>
		/// Returns the parameter definitions (both Telemetry and Global Variable).
		/// </summary>
		/// <returns>The collection may be empty, but not null</returns>
		public ICollection Parameters
		{
			get 
			{
				// Telemetry points come first, then global variables, each in Hashtable order
				// rather than ID order.
				ArrayList arr=new ArrayList();
				GlobalVariableInfo[] gv = new GlobalVariableInfo[mdicGlobalVars.Count];
				TLMPointInfo[] tp = new TLMPointInfo[mdicTLMPoints.Count];
				mdicTLMPoints.Values.CopyTo(tp,0);
				arr.AddRange(tp);
				mdicGlobalVars.Values.CopyTo(gv,0);
				arr.AddRange(gv);
				return arr;
			}
		}

		/// <summary>
		/// Tries to find the parameter Id for a specific parameter in the current database.
		/// </summary>
		/// <param name="ParameterName">The parameter to get the id for</param>
		/// <returns>A valid parameter Id, or -1 if the parameter was not found.</returns>
		public int ParameterNameToParameterID(string ParameterName)
      {
         // Lookups ignore case because keys are stored uppercased. A null name throws.
         if (mdicParameterIds.ContainsKey(ParameterName.ToUpper()))
         {
            return (int) mdicParameterIds[ParameterName.ToUpper()];
         }
         else
         {
            return -1;
         }
		}

		/// <summary>
		/// Tries to find the parameter Id for a specific parameter in the current database.
		/// </summary>
		/// <param name="ParameterAlias">The parameter alias to get the id for</param>
		/// <returns>A valid parameter Id, or -1 if the parameter was not found.</returns>
		public int ParameterAliasToParameterID(string ParameterAlias)
		{
			if (mdicAliasToParamID.ContainsKey(ParameterAlias.ToUpper()))
			{
				return (int) mdicAliasToParamID[ParameterAlias.ToUpper()];
			}
			else
			{
				return -1;
			}
		}
      
		/// <summary>
		/// Retrieves the parameter for a specific ID - always returns a either a TLMPoint or a GlobalVariable
		/// </summary>
		/// <param name="ParameterID">The parameter ID to retrieve for.</param>
		/// <returns>Null, if the parameter couldn't be found, else a TLMPoint object, or a GlobalVariableInfo object.</returns>
		public object GetParameter(int ParameterID)
		{
			// The two dictionaries never share an ID because the counter is shared, so at most one
			// of them matches.
			if (mdicTLMPoints.ContainsKey(ParameterID))
			{
				return (TLMPointInfo)mdicTLMPoints[ParameterID];
			}
			else if (mdicGlobalVars.ContainsKey(ParameterID))
			{
				return (GlobalVariableInfo)mdicGlobalVars[ParameterID];
			}
			return null;
		}

		/// <summary>
		/// Retrieves the parameter for a specific parameter name (mnemonic)
		/// </summary>
		/// <param name="ParameterName"></param>
		/// <returns>Null, if the parameter couldn't be found, else a TLMPoint object, or a GlobalVariableInfo object.</returns>
		public object GetParameter(string ParameterName)
		{
			return this.GetParameter(this.ParameterNameToParameterID(ParameterName));
		}
		
		/// <summary>
		/// The Global Variable definitions in the database. Only available if ReadType has the 
		/// GlobalVariables flag set
		/// </summary>
		public GlobalVariableInfo[] GlobalVariables
		{
			get
			{
				GlobalVariableInfo[] gv = new GlobalVariableInfo[mdicGlobalVars.Count];
				mdicGlobalVars.Values.CopyTo(gv,0);
				return gv;
			}
		}

		/// <summary>
		/// The Telemetry Point definitions in the database. Only available if ReadType has the 
		/// TLMPoints flag set
		/// </summary>
		public TLMPointInfo[] TLMPoints
		{
			get
			{
				TLMPointInfo[] tp = new TLMPointInfo[mdicTLMPoints.Count];
				mdicTLMPoints.Values.CopyTo(tp,0);
				return tp;
			}
		}

		/// <summary>
		/// The CMD definitions in the database. Only available if ReadType has the 
		/// CMDDefinitions flag set
		/// </summary>
		public CommandDefinitionInfo[] CMDDefinitions
		{
			get
			{
				return (CommandDefinitionInfo[])marrCMDDefinitions.ToArray(typeof(CommandDefinitionInfo));
			}
		}

		/// <summary>
		/// The Subsystem information in the database. Only available if ReadType has the 
		/// SpacecraftSystems set
		/// </summary>
		public IList SpacecraftSubSystems
		{
			get
			{
				return marrSpacecraftSubSystems.GetValueList();
			}
		}


		/// <summary>
		/// Retrieves the current database information
		/// </summary>
		public DatabaseInfo DatabaseInfo { get { return mDatabaseInfo; } }

		/// <summary>
		/// returns the database source name (filename)
		/// </summary>
		public string SourceFilename 
		{
			get { return mSourceFilename; }
		}

		/// <summary>
		/// The type of database that was last loaded.
		/// </summary>
		public ReadDatabaseType ReadType
		{
			get { return mReadType; }
		}

		/// <summary>
		/// returns the number of Telemetry Points (only valid if ReadType is TLMPoints)
		/// </summary>
		public int TPCount
		{
			get { return mdicTLMPoints.Count; }
		}

		/// <summary>
		/// returns the number of Global Variable structures (only valid if ReadType is
		/// GlobalVariables)
		/// </summary>
		public int GVCount
		{
			get { return mdicGlobalVars.Count; }
		}

		/// <summary>
		/// returns the number of TP and GV structures (only valid if ReadType is
		/// TPPoints and/or GlobalVariables). If either TP or GP are not set, this
		/// value reflects only the other structure's count.
		/// </summary>
		public int ParameterCount
		{
			get { return mdicGlobalVars.Count + mdicTLMPoints.Count; }
		}

		public SubSystemInfo GetSubsystemInfo(string subsystemname)
		{
			if (marrSpacecraftSubSystems.ContainsKey(subsystemname))
				return (SubSystemInfo)marrSpacecraftSubSystems[subsystemname];
			return null;
		}

		public string[] RootSubSysNames
		{
			// The order follows the HybridDictionary and is not sorted.
			get { return (string[])new ArrayList(mRootSubSysNames.Keys).ToArray(typeof(string)); }
		}
	
		public string GetSubsystemName(int ParamID)
		{
			if (mDicTLMPointIDToSubSystemName.ContainsKey(ParamID))
				return (string)mDicTLMPointIDToSubSystemName[ParamID];
			return null;
		}

		/// <summary>
		/// Walks the parent links up to the top. A cycle in the parent links would recurse without
		/// end.
		/// </summary>
		public string GetRootSubSysName(string subsysname)
		{
			if (mDicParentSubSystems.ContainsKey(subsysname))
			{
				string name = (string)mDicParentSubSystems[subsysname];
				return GetRootSubSysName(name);
			}
			return subsysname;
		}

		/// <summary>
		/// The result is ordered from the nearest parent to the root. It is null, not empty, when
		/// there is no parent.
		/// </summary>
		public string[] GetParentSubsystemNames(string subsysname)
		{
			if (mDicParentSubSystems.ContainsKey(subsysname))
			{
				ArrayList parentNames = new ArrayList();
				string name = (string)mDicParentSubSystems[subsysname];
				string[] parentsOfParent = GetParentSubsystemNames(name);
				parentNames.Add(name);
				if (parentsOfParent != null)
				{
					parentNames.AddRange(parentsOfParent);
				}
				return (string[])parentNames.ToArray(typeof(string));
			}
			return null;
		}

		/// <summary>
		/// Only direct children are returned. It is null when the system has none.
		/// </summary>
		public string[] GetChildSubsystemNames(string subsysname)
		{
			if (mDicChildSubSystems.ContainsKey(subsysname))
			{
				return (string[])mDicChildSubSystems[subsysname];
			}
			return null;
		}

		// the parts of the database that were read
		protected ReadDatabaseType mReadType;

		protected string mSourceFilename=string.Empty;
		
		// hold on to the read line flag
		bool mReadLine = true;

		private Hashtable mDicTLMPointIDToSubSystemName=new Hashtable();
		private Hashtable mDicParentSubSystems = new Hashtable();
		private Hashtable mDicChildSubSystems = new Hashtable();
		private HybridDictionary mRootSubSysNames = new HybridDictionary();
		protected DatabaseInfo mDatabaseInfo=new DatabaseInfo();

		protected Hashtable mdicParameterIds= new Hashtable(); // string -> int , over both TLM & Global vars
		protected Hashtable mdicAliasToParamID = new Hashtable(); // string -> int , TLM aliases
      protected Hashtable mdicGlobalVars = new Hashtable(); // int -> GlobalVariableInfo
      protected Hashtable mdicTLMPoints = new Hashtable(); // int -> TLMPointInfo

		protected ArrayList marrCMDDefinitions=new ArrayList(); // CommandDefinitionInfo
		
		// Holder for our spacecraft subsystems - name -> SubSystemInfo
		protected SortedList marrSpacecraftSubSystems=new SortedList();
		#region read line members
		private String mLine;
		// number of lines read
		private int mNLines;
		private StreamReader mLISReader;
		// ID of parameter
		int mParameterID;
		// temporary reference to a current tlm point - esp. needed to get STATE_CONTEXT working
		TLMPointInfo mCurrentTP;
		#endregion
	}

	/// <summary>
	/// Null description or unit becomes empty, while a null mnemonic is kept.
	/// </summary>
	public struct ParamDef : IParamDef
	{
		private readonly string mMnemonic;
		private readonly string mDescription;
		private readonly string mUnit;

		public ParamDef(string mnemonic, string description, string unit)
		{
			mMnemonic = mnemonic;

			if (description != null)
				mDescription = description;
			else
				mDescription = string.Empty;

			if (unit != null)
				mUnit = unit;
			else
				mUnit = string.Empty;
		}

		public string Mnemonic
		{
			get { return mMnemonic; }
		}

		public string Description
		{
			get { return mDescription; }
		}

		public string Unit
		{
			get { return mUnit; }
		}
	}
}
