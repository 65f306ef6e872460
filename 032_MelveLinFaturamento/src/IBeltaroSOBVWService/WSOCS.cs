namespace IBeltaroSOBVWService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "IncluirAgendamento", WrapperNamespace = "urn:BeltaroSOBVWIntf-IBeltaroSOBVW", IsWrapped = true)]
    public class IncluirAgendamentoRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string Parametros;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string DadosAcesso;

        public IncluirAgendamentoRequest()
        {
        }

        public IncluirAgendamentoRequest(string Parametros, string DadosAcesso)
        {
            this.Parametros = Parametros;
            this.DadosAcesso = DadosAcesso;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "IncluirAgendamentoResponse", WrapperNamespace = "urn:BeltaroSOBVWIntf-IBeltaroSOBVW", IsWrapped = true)]
    public class IncluirAgendamentoResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string @return;

        public IncluirAgendamentoResponse()
        {
        }

        public IncluirAgendamentoResponse(string @return)
        {
            this.@return = @return;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "ConsultarAgendamento", WrapperNamespace = "urn:BeltaroSOBVWIntf-IBeltaroSOBVW", IsWrapped = true)]
    public class ConsultarAgendamentoRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string Parametros;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string DadosAcesso;

        public ConsultarAgendamentoRequest()
        {
        }

        public ConsultarAgendamentoRequest(string Parametros, string DadosAcesso)
        {
            this.Parametros = Parametros;
            this.DadosAcesso = DadosAcesso;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "ConsultarAgendamentoResponse", WrapperNamespace = "urn:BeltaroSOBVWIntf-IBeltaroSOBVW", IsWrapped = true)]
    public class ConsultarAgendamentoResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string @return;

        public ConsultarAgendamentoResponse()
        {
        }

        public ConsultarAgendamentoResponse(string @return)
        {
            this.@return = @return;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "AlterarAgendamento", WrapperNamespace = "urn:BeltaroSOBVWIntf-IBeltaroSOBVW", IsWrapped = true)]
    public class AlterarAgendamentoRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string Parametros;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string DadosAcesso;

        public AlterarAgendamentoRequest()
        {
        }

        public AlterarAgendamentoRequest(string Parametros, string DadosAcesso)
        {
            this.Parametros = Parametros;
            this.DadosAcesso = DadosAcesso;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "AlterarAgendamentoResponse", WrapperNamespace = "urn:BeltaroSOBVWIntf-IBeltaroSOBVW", IsWrapped = true)]
    public class AlterarAgendamentoResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string @return;

        public AlterarAgendamentoResponse()
        {
        }

        public AlterarAgendamentoResponse(string @return)
        {
            this.@return = @return;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "BloquearAgendamento", WrapperNamespace = "urn:BeltaroSOBVWIntf-IBeltaroSOBVW", IsWrapped = true)]
    public class BloquearAgendamentoRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string Parametros;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string DadosAcesso;

        public BloquearAgendamentoRequest()
        {
        }

        public BloquearAgendamentoRequest(string Parametros, string DadosAcesso)
        {
            this.Parametros = Parametros;
            this.DadosAcesso = DadosAcesso;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "BloquearAgendamentoResponse", WrapperNamespace = "urn:BeltaroSOBVWIntf-IBeltaroSOBVW", IsWrapped = true)]
    public class BloquearAgendamentoResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string @return;

        public BloquearAgendamentoResponse()
        {
        }

        public BloquearAgendamentoResponse(string @return)
        {
            this.@return = @return;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "BuscarStatusSOB", WrapperNamespace = "urn:BeltaroSOBVWIntf-IBeltaroSOBVW", IsWrapped = true)]
    public class BuscarStatusSOBRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string Parametros;

        public BuscarStatusSOBRequest()
        {
        }

        public BuscarStatusSOBRequest(string Parametros)
        {
            this.Parametros = Parametros;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "BuscarStatusSOBResponse", WrapperNamespace = "urn:BeltaroSOBVWIntf-IBeltaroSOBVW", IsWrapped = true)]
    public class BuscarStatusSOBResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string @return;

        public BuscarStatusSOBResponse()
        {
        }

        public BuscarStatusSOBResponse(string @return)
        {
            this.@return = @return;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "ConfirmarAgendamentoCriado", WrapperNamespace = "urn:BeltaroSOBVWIntf-IBeltaroSOBVW", IsWrapped = true)]
    public class ConfirmarAgendamentoCriadoRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string Parametros;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string DadosAcesso;

        public ConfirmarAgendamentoCriadoRequest()
        {
        }

        public ConfirmarAgendamentoCriadoRequest(string Parametros, string DadosAcesso)
        {
            this.Parametros = Parametros;
            this.DadosAcesso = DadosAcesso;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "ConfirmarAgendamentoCriadoResponse", WrapperNamespace = "urn:BeltaroSOBVWIntf-IBeltaroSOBVW", IsWrapped = true)]
    public class ConfirmarAgendamentoCriadoResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string @return;

        public ConfirmarAgendamentoCriadoResponse()
        {
        }

        public ConfirmarAgendamentoCriadoResponse(string @return)
        {
            this.@return = @return;
        }
    }
}
