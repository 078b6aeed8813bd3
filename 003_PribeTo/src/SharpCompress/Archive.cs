/*
 * Declares an internal archive class constructed from a file path string.
 */
using System;

namespace PribeTo.SharpCompress {
    class Archive {
        public Archive(String file) {

        }
    }
}
