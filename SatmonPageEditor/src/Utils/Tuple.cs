/*
 * Builds a two-item Tuple, letting the compiler infer both type arguments.
 */
namespace SatmonPageEditor.Utils
{
    public static class Tuple
    {
        public static Tuple<T1,T2> Create<T1, T2>(T1 _1, T2 _2)
        {
            return new Tuple<T1, T2>(_1, _2);
        }
    }
}
