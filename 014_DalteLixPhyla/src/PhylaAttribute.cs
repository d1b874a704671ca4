/*
 * Unity property attribute that holds a folder name, exposed read-only through folder.
 */
using UnityEngine;

namespace DalteLix.Phyla
{
    public class PhylaAttribute : PropertyAttribute
    {
        public string folder => _folder;


        private string _folder;
        public PhylaAttribute(string folder) {
            this._folder = folder;
        }
    }
}
