// Part of D1_PESClient: the D1_PES members of three operations, which no other part implements.
namespace cyviRix.Framework.InterfaceEngine.PersiviaService {
    
    public partial class D1_PESClient : System.ServiceModel.ClientBase<D1_PES>, D1_PES {
        
        /// <summary>
        /// Explicit D1_PES member, so it can be called only through a D1_PES-typed reference.
        /// EditorBrowsable Advanced hides it from IntelliSense by default.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        setOrganizationQualityProgramSubscriptionResponse D1_PES.setOrganizationQualityProgramSubscription(setOrganizationQualityProgramSubscription request) {
            // Forwards the request unchanged. Faults and communication errors from the channel
            // reach the caller as exceptions.
            return base.Channel.setOrganizationQualityProgramSubscription(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<setOrganizationQualityProgramSubscriptionResponse> D1_PES.setOrganizationQualityProgramSubscriptionAsync(setOrganizationQualityProgramSubscription request) {
            // The task comes straight from the channel, so faults surface when it is awaited, not
            // when this method returns.
            return base.Channel.setOrganizationQualityProgramSubscriptionAsync(request);
        }
        
        /// <summary>
        /// As above, this is reachable only through D1_PES.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getProviderQualityProgramEnrollmentsResponse D1_PES.getProviderQualityProgramEnrollments(getProviderQualityProgramEnrollments request) {
            return base.Channel.getProviderQualityProgramEnrollments(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<getProviderQualityProgramEnrollmentsResponse> D1_PES.getProviderQualityProgramEnrollmentsAsync(getProviderQualityProgramEnrollments request) {
            return base.Channel.getProviderQualityProgramEnrollmentsAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        updateProviderQualityProgramEnrollmentResponse D1_PES.updateProviderQualityProgramEnrollment(updateProviderQualityProgramEnrollment request) {
            return base.Channel.updateProviderQualityProgramEnrollment(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<updateProviderQualityProgramEnrollmentResponse> D1_PES.updateProviderQualityProgramEnrollmentAsync(updateProviderQualityProgramEnrollment request) {
            return base.Channel.updateProviderQualityProgramEnrollmentAsync(request);
        }
    }
}
