/*
 * Carries an employee id and command string for one action and implements ICommandCaller with
 * fixed caller values. Init and Execute are virtual, so derived types can replace them.
 */
namespace Special.Lanlefen {
    using Salary.Common.Context;
    using Salary.DataAccess;
    using System.Xml;

    public class ActionEntry : ICommandCaller {
        public int emp_id;
        public string command;
        /// <summary>
        /// Starts null; the ExeInfoContainer property reads and writes this same field.
        /// </summary>
        public XmlElement exeInfoContainer = null;
        public string Message = "";

        public ActionEntry(int empid, string cmd) {
            this.emp_id = empid;
            this.command = cmd;
        }

        /// <summary>
        /// Sets the same two fields as the constructor, so an existing instance can be pointed at
        /// another employee and command.
        /// </summary>
        public virtual void Init(int empid, string cmd) {
            this.emp_id = empid;
            this.command = cmd;
        }

        /// <summary>
        /// The base version does no work and reports false.
        /// </summary>
        public virtual bool Execute(Context context) {
            return false;
        }

        public string CallerDescription {
            get {
                return "";
            }
        }

        public ICommandCallerStyle CallerStyle {
            get {
                return ICommandCallerStyle.CaseSensitive;
            }
        }

        public int CallerID {
            get {
                return 0;
            }
        }

        public XmlElement ExeInfoContainer {
            get {
                return this.exeInfoContainer;
            }
            set {
                this.exeInfoContainer = value;
            }
        }
    }
}
