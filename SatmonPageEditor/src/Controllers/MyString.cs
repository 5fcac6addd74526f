/*
 * Holds one string in a value type; ToString hands it back as given, and a default instance
 * returns null.
 */
namespace SatmonPageEditor.Controllers
{
    public struct MyString
    {
        private string mString;
        public MyString(string s)
        {
            this.mString = s;
        }
        public override string ToString()
        {
            return this.mString;
        }
    }
}
