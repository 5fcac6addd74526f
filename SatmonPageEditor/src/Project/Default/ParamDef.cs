/*
 * Holds a definition made of only a mnemonic, a description and a unit. The constructor turns a
 * null description or unit into an empty string, while a null mnemonic stays null.
 */
namespace SatmonPageEditor.Project.Default
{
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
