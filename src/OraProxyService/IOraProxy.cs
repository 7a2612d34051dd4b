namespace Evsatia.PagoService.OraProxyService {
    using System.Data;
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="OraProxyService.IOraProxy")]
    public interface IOraProxy {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IOraProxy/ExecuteScalar", ReplyAction="http://tempuri.org/IOraProxy/ExecuteScalarResponse")]
        object ExecuteScalar(string command);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IOraProxy/ExecuteScalar", ReplyAction="http://tempuri.org/IOraProxy/ExecuteScalarResponse")]
        System.Threading.Tasks.Task<object> ExecuteScalarAsync(string command);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IOraProxy/GetDataSet", ReplyAction="http://tempuri.org/IOraProxy/GetDataSetResponse")]
        System.Data.DataSet GetDataSet(string command);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IOraProxy/GetDataSet", ReplyAction="http://tempuri.org/IOraProxy/GetDataSetResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> GetDataSetAsync(string command);
    }
}
