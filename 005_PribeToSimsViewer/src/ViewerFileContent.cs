/*
 * Gathers every CASP-tagged resource in a package, parses each one into a CASPartResource and
 * groups the results in DataList by property ID, all inside the constructor.
 */
#region Usings
using System.Collections.Generic;

using PribeTo.Collections;
using PribeTo.SimsMods;
using PribeTo.SimsMods.Interfaces;
using PribeTo.SimsViewer.Interfaces;
using PribeTo.SimsViewer.Resource.CASPart;
#endregion


namespace PribeTo.SimsViewer {
    public class ViewerFileContent {
        /// <summary>
        /// Keyed by PropertyID. Resources that share an ID go into one list in package order, and
        /// failed parses collect under 0.
        /// </summary>
        public Dictionary<uint, List<IResourceViewer>> DataList = new Dictionary<uint, List<IResourceViewer>>();

        #region ViewerFileContent()
        public ViewerFileContent(ISimsMod fileinf) {
            // Keeps only the index entries whose type is among the types listed for the CASP tag.
            DictionaryList<TheSims4PackageIndexResource> objList =
                    fileinf.ToSimsModPackage().ResourceList.FindAll(
                            x => PackageTags.Get("CASP").Contains(x.Type));
            if (objList.Count > 0) {
                for (int i = 0; i < objList.Count; i++) {
                    // Each matching entry's stream is fetched and parsed in turn.
                    IResourceViewer cas = new CASPartResource(
                          fileinf.ToSimsModPackage().GetStreamResource(
                                  objList[i]));
                    // The first resource with an ID creates its list, and later ones append to it.
                    if (DataList.ContainsKey(cas.PropertyID)) {
                        DataList[cas.PropertyID].Add(cas);
                    } else {
                        DataList[cas.PropertyID] = new List<IResourceViewer> {
                            cas
                        };
                    }
                }
            }
        }
        #endregion
    }

    class GetContentOBJD {
        public GetContentOBJD() {
        }
    }
}
