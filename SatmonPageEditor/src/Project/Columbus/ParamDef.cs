/*
 * Holds one parameter definition that cannot change once built. The constructor copies its twelve
 * arguments into readonly fields, and each property returns its field unchanged.
 */
namespace SatmonPageEditor.Project.Columbus
{
   /// <summary>
   /// As a struct, default(ParamDef) skips this constructor, so such a value has null strings,
   /// every number zero and both flags false.
   /// </summary>
   public struct ParamDef : IParamDef
   {
      private readonly string mProjectID;
      private readonly int mLADTID;
      private readonly int mParamID;
      private readonly string mMnemonic;
      private readonly string mDescription;
      private readonly string mUnit;
      private readonly int mSid;
      private readonly int mStatus;
      private readonly bool mInitFromDB;
      private readonly int mFormattedLength;
      private readonly bool mKeepHistory;
      private readonly string mType;

      public ParamDef(string projectID, int ladtid, int paramID, string mnemonic, string description, string unit,
                      int sid, int status, bool initFromDB, int formattedLength, bool keepHistory, string type)
      {
         mProjectID = projectID;
         mLADTID = ladtid;
         mParamID = paramID;
         mMnemonic = mnemonic;

         // A null description becomes an empty string, so Description is null only for a default
         // value. projectID, mnemonic and type get no such fallback and keep a null as given.
         if (description != null)
            mDescription = description;
         else
            mDescription = string.Empty;

         // Unit follows the same rule as Description: a null unit is stored as an empty string, so
         // callers can concatenate or compare it without a null check.
         if (unit != null)
            mUnit = unit;
         else
            mUnit = string.Empty;

         mSid = sid;
         mStatus = status;
         mInitFromDB = initFromDB;
         mFormattedLength = formattedLength;
         mKeepHistory = keepHistory;
         mType = type;
      }

      public string ProjectID
      {
         get { return mProjectID; }
      }

      public int LADTID
      {
         get { return mLADTID; }
      }

      public int ParamID
      {
         get { return mParamID; }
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

      public int Sid
      {
         get { return mSid; }
      }

      public int Status
      {
         get { return mStatus; }
      }

      public bool InitFromDB
      {
         get { return mInitFromDB; }
      }

      public int FormattedLength
      {
         get { return mFormattedLength; }
      }

      public bool KeepHistory
      {
         get { return mKeepHistory; }
      }

      public string Type
      {
         get { return mType; }
      }
   }
}
