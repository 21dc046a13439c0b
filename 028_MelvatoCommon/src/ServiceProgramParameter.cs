/*
 * Adds the service name, whose setter ignores null and which defaults to "NoName", and the
 * pause/continue flag that NbServiceProgram.RunProcess copies into the service.
 */
namespace Melvato.Common {
    public class ServiceProgramParameter : ProgramParameter {

        public ServiceProgramParameter() {
        }

        public string ServiceName {
            get {
                return this.serviceName;
            }
            set {
                if (value != null) {
                    this.serviceName = value;
                }
            }
        }

        public bool CanPauseAndContinue { get; set; }

        private string serviceName = "NoName";
    }
}
