/*
 * Console harness that checks conversions by round trip. Arrays from ArrayGenerators and from a
 * fixed list go through ToDataBlock and FromDataBlock. Generated single values go through
 * ToMessage, a protobuf-net deep clone and FromMessage. Mismatches are printed or stop in the
 * debugger, and all of the work runs in the constructor.
 */
namespace GALNONIX.Satmon.CoreLib2 {
    using com.dalleria.satmon.messages;
    using System;
    using System.Linq;

    public class Program {
        public Program(string[] args) {
            Console.WriteLine(Variant.Create(new bool[] { true, false, true }).ToString("", false));

            var va = VariantArray.Create("a", "b");
            var vv = va[1];

            foreach(var data in ArrayGenerators.GenerateTypedArrays().Concat(ArrayGenerators.GenerateObjectArrays())) {
                // A second pass runs only after a mismatch and breaks into the debugger first, so
                // the failing conversion can be stepped through.
                for(var i = 0; i < 2; ++i) {
                    if(i > 0) {
                        System.Diagnostics.Debugger.Break();
                    }
                    var a = VariantArray.Create(data);
                    var b = VariantArray.FromDataBlock(a.ToDataBlock());
                    if(a == b) {
                        break;
                    }
                }
            }

            var atest = new object[] { new bool[] { true, false, true }, new uint[] { 1, 2, 3, 4 }, new long[] { 1, 2, 3, 4 }, new ulong[] { 1, 2, 3, 4 }, new double[] { 1, 2, 3, 4 }, new BitString[] { BitString.Create(true, false, true) }, new OctetString[] { new byte[] { 1, 2, 3 } }, new string[] { "a", "bb", "cccc" }, new bool[][] { new bool[] { true, false, true, false, true } } };
            foreach(var item in atest) {
                var array = VariantArray.Create(item);
                if(!VariantArray.FromDataBlock(array.ToDataBlock()).Equals(array)) {
                    Console.WriteLine(array);
                }
            }

            foreach(var value in ValueGenerators.GenerateAll()) {
                // On a mismatch the value is printed and the conversion is tried once more, so a
                // value that keeps failing is printed twice.
                for(var i = 0; i < 2; ++i) {
                    var original = Variant.Create(value);
                    var message = original.ToMessage();
                    // DeepClone serializes and deserializes the message, so the copy has gone
                    // through the wire format.
                    var copy = Variant.FromMessage(ProtoBuf.Serializer.DeepClone(message));
                    if(copy.Equals(original)) {
                        break;
                    } else {
                        Console.WriteLine(value);
                    }
                }
            }
        }

        public static void Main(string[] args) {
            new Program(args);
        }
    }
}
