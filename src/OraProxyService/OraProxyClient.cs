namespace Evsatia.PagoService.OraProxyService {
    using System.Data;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class OraProxyClient : System.ServiceModel.ClientBase<IOraProxy>, IOraProxy {
        
        public OraProxyClient() {
        }
        
        public OraProxyClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public OraProxyClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public OraProxyClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public OraProxyClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public object ExecuteScalar(string command) {
            return base.Channel.ExecuteScalar(command);
        }
        
        public System.Threading.Tasks.Task<object> ExecuteScalarAsync(string command) {
            return base.Channel.ExecuteScalarAsync(command);
        }
        
        public System.Data.DataSet GetDataSet(string command) {
            return base.Channel.GetDataSet(command);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> GetDataSetAsync(string command) {
            return base.Channel.GetDataSetAsync(command);
        }
    }
}
