/*
 * Holds a program's descriptive settings. Each string setter ignores null, so the names start as
 * "NoName", the note as an empty string, and none can become null. Usage help defaults to true and
 * accepts any value.
 */
namespace Melvato.Common {
    public abstract class ProgramParameter : NcObject {

        /// <summary>
        /// プログラム名称
        /// </summary>
        /// <remarks>
        /// プログラム起動時のログ名称、イベントログ名称
        /// </remarks>
        public string ProgramName {
            get {
                return this.progName;
            }
            set {
                if (value != null) {
                    this.progName = value;
                }
            }
        }

        /// <summary>
        /// プログラムの機能名称
        /// </summary>
        /// <remarks>
        /// プログラム機能の略称
        /// </remarks>
        public string ProgramFunctionName {
            get {
                return this.progFunctionName;
            }
            set {
                if (value != null) {
                    this.progFunctionName = value;
                }
            }
        }

        /// <summary>
        /// プログラム機能の補足説明
        /// </summary>
        public string ProgramFunctionNote {
            get {
                return this.progFunctionNote;
            }
            set {
                if (value != null) {
                    this.progFunctionNote = value;
                }
            }
        }

        /// <summary>
        /// Unlike the string properties, this setter stores any value, including false.
        /// </summary>
        public bool IsUsageHelp {
            get {
                return this.isUsageHelp;
            }
            set {
                this.isUsageHelp = value;
            }
        }

        private string progName = "NoName";
        private string progFunctionName = "NoName";
        private string progFunctionNote = "";
        private bool isUsageHelp = true;
    }
}
