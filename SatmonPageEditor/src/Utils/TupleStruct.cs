/*
 * Immutable generic pair value type whose equality, hash and string form all depend on both
 * elements.
 */
using System;

namespace SatmonPageEditor.Utils {
    public struct Tuple<T1, T2>
    {
        public readonly T1 _1;
        public readonly T2 _2;
        public Tuple(T1 _1, T2 _2) {
            this._1 = _1;
            this._2 = _2;
        }
        public override bool Equals(object o) {
            if (!(o is Tuple<T1, T2>)) return false;
            return this == (Tuple<T1, T2>)o;
        }
        public static bool operator ==(Tuple<T1, T2> a, Tuple<T1, T2> b) {
            // Static Object.Equals treats two null elements as equal and otherwise calls the first
            // element's Equals.
            return System.Object.Equals(a._1, b._1) && System.Object.Equals(a._2, b._2);
        }
        public static bool operator !=(Tuple<T1, T2> a, Tuple<T1, T2> b) {
            return !(a == b);
        }
	    public override string ToString() { return "(" + _1 + ", " + _2 + ")"; }
	    /// <summary>
	    /// Boxes the chosen element; any index other than 0 or 1 throws.
	    /// </summary>
	    public object this[int index] {
		    get {
			    if (index == 0) return _1;
			    if (index == 1) return _2;
			    throw new System.IndexOutOfRangeException();
		    }
	    }
	    /// <summary>
	    /// XOR makes a null element contribute 0.
	    /// </summary>
	    public override int GetHashCode() { return (_1 == null ? 0 : _1.GetHashCode()) ^ (_2 == null ? 0 : _2.GetHashCode()); }
    }
}
