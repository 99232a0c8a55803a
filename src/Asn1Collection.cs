/*
 * Collection of Asn1 values with shorthand adders: each Add* method builds one element through the
 * matching Asn1 factory and appends it, so callers can assemble the elements of a sequence in the
 * order they must appear.
 */
using System.Collections.ObjectModel;

namespace ValroVex {
    internal class Asn1Collection : Collection<Asn1> {
        public void AddBoolean(bool value) {
            Add(Asn1.CreateBoolean(value));
        }

        public void AddInteger(int value, int minlength = 1) {
            Add(Asn1.CreateInteger(value, minlength));
        }

        public void AddOctetString(BinaryData value) {
            Add(Asn1.CreateOctetString(value));
        }

        public void AddNull() {
            Add(Asn1.CreateNull());
        }

        public void AddObjectIdentifier(string value) {
            Add(Asn1.CreateObjectIdentifier(value));
        }

        public void AddSequence(Asn1Collection ac) {
            Add(Asn1.CreateSequence(ac));
        }
    }
}
