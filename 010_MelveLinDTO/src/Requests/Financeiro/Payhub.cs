/*
 * Groups the payment models that carry data between steps such as recording ids, creating
 * advances, registering payment forms, updating payment status and checking a payment. Several
 * models repeat the key of Empresa, Revenda and Contato, but Contato is an int in some and a long
 * in others. Amounts are double in most models and decimal in AtualizaPay2Model and
 * BuscaPagamentoPayHubCtrlModel. None of the models has validation attributes.
 */
using System;
using MelveLin.DTO.Models.Financeiro;

namespace MelveLin.DTO.Requests.Financeiro
{
    /// <summary>
    /// Holds one return identifier as a string.
    /// </summary>
    public class IdRetornoPagamento
    {
        public string IdRetorno { get; set; }
    }
    
    /// <summary>
    /// Holds transaction data: installment count, NSU, amount as a double, authorization code and
    /// request id.
    /// </summary>
    public class DadosTransacaoCobrancaPagamento 
    {
        public int iLcInstallments { get; set; }

        public string sLcNsu { get; set; }

        public double dLcAmount { get; set; }

        public string sLcauthorizationCode { get; set; }

        public string sLcRequestId { get; set; }
    }
    
    /// <summary>
    /// Both flags here are strings, while EnviarEmailAprovado in BuscaPagamentoPayHubCtrlModel is a
    /// bool.
    /// </summary>
    public class EnvioEmailPayhub
    {
        public string EnviarEmailAprovado { get; set; }
   
        public string EnviarEmailRejeitado { get; set; }
    }
    
    /// <summary>
    /// Three integer codes for origin, bank and condition, all used for an advance.
    /// </summary>
    public class DadosPayHub
    {
        public int OrigemAdiantamentoPayHub { get; set; }

        public int BancoAdiantamentoPayHub { get; set; }

        public int CondicaoAdiantamentoPayHub { get; set; }
    }

    public class DadosEmailCliente
    {
        public string EmailCasa { get; set; }
        
        public string EmailTrabalho { get; set; }
    }
    
    /// <summary>
    /// Contato is an int here, so ids above int.MaxValue only fit the models that declare it long.
    /// </summary>
    public class DadosRetornoPagamentoModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Contato { get; set; }
        
        public int Cliente { get; set; }
        
        public int Usuario { get; set; }

        public int Departamento { get; set; }

        public string Tipo { get; set; }        
    }
    
    /// <summary>
    /// Data to create a card advance; Contato is a long here but an int in
    /// CriaAdiantRetornoQRBeltaroModel, so values above int.MaxValue fit only in this model.
    /// </summary>
    public class CriaAdiantamentoCartaoModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long Contato { get; set; }

        public int NroOs { get; set; }
        
        public int ClienteEmissaoNF { get; set; }

        public int Usuario { get; set; }

        public int Departamento { get; set; }

        public int Parcelas { get; set; }

        public double Valor { get; set; }

        public string Nsu { get; set; }

        public string Autorizacao { get; set; }

        public string MerchantOrderId { get; set; }

        public string RequestId { get; set; }

        /// <summary>
        /// Defaults to "P" when not set.
        /// </summary>
        public string Tipo { get; set; } = "P";

        public string TipoOs { get; set; }

        /// <summary>
        /// Starts as an empty string instead of null, so reading it without a null check is
        /// possible when the caller omits it.
        /// </summary>
        public string SolicitacoesOs { get; set; } = "";

        public string IDRetorno { get; set; }
    }
    
    /// <summary>
    /// Links a title payment to its gateway identifiers: merchant order id, request id, NSU and
    /// authorization.
    /// </summary>
    public class GravaPagamentoTituloModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }
        
        public int Cliente { get; set; }
        
        public int Operacao { get; set; }
        
        public string MerchantOrderId { get; set; }
        
        public string RequestId { get; set; }
        
        public string Nsu { get; set; }
        
        public string Autorizacao { get; set; }
    }

    /// <summary>
    /// ClienteEmissaoNF and NroOs are nullable here, while the card-advance model declares them as
    /// plain ints.
    /// </summary>
    public class InsereFormaPagamentoModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long Contato { get; set; }
        
        public int Condicao { get; set; }
        
        public double Valor { get; set; }
        
        /// <summary>
        /// Titulo is a long here, and RevendaTitulo can differ from Revenda.
        /// </summary>
        public long Titulo { get; set; }
        
        public int RevendaTitulo { get; set; }
        
        public int? ClienteEmissaoNF { get; set; }
        
        public int? NroOs { get; set; }
        
        public string TipoOs { get; set; }

        public string SolicitacoesOs { get; set; }
    }

    /// <summary>
    /// Updates Status and Situacao for a Contato. AtualizaPay2Model carries the same key plus Tipo,
    /// user, amount, gateway ids and IsPayhub.
    /// </summary>
    public class AtualizaPayModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }
        
        public long Contato { get; set; }
        
        public int UsuarioEnvio { get; set; }
        
        public string Status { get; set; }
        
        public string Situacao { get; set; }
        
    }

    /// <summary>
    /// Contato is an int here, while it is a long in the card-advance model.
    /// </summary>
    public class CriaAdiantRetornoQRBeltaroModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Contato { get; set; }

        public int Departamento { get; set; }

        public double Valor { get; set; }

        public string PaymentId { get; set; }

        public string TransactionId { get; set; }

        public string PosId { get; set; }

        public string PaymentMethod { get; set; }

        public int Cliente { get; set; }

        public int Usuario { get; set; }

        public double ValorTotal { get; set; }

        public double ValorAdicional { get; set; }

        public int Contador { get; set; }

        public DateTime DataPagamento { get; set; }

        /// <summary>
        /// A nullable char, so it stays null when absent, unlike the non-nullable TiposServicoOS in
        /// BuscaPagamentoPayHubCtrlModel.
        /// </summary>
        public char? TipoServicoOs { get; set; }
        
        public string SolicitacoesOs { get; set; }
        
        public int CondicaoAdiantamento { get; set; }
        
        public long Titulo { get; set; }
        
        public string Duplicata { get; set; }
        
        public string Origem { get; set; }
    }

    /// <summary>
    /// Tipo defaults to 'O', Operacao to 'P' and IsPayhub to true. Newtonsoft writes each char as a
    /// one-character string.
    /// </summary>
    public class GravaIdModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long Contato { get; set; }

        public char Tipo { get; set; } = 'O';

        public char Operacao { get; set; } = 'P';
        
        public int Usuario { get; set; }

        /// <summary>
        /// Since the default is true, a caller must set false explicitly; omitting the field leaves
        /// true.
        /// </summary>
        public bool IsPayhub { get; set; } = true;
        
        public double Valor { get; set; }

        public string RequestId { get; set; }

        public string Descricao { get; set; }

        public string MerchantOrderId { get; set; }

        public string RetornoId { get; set; }
    }

    public class AtualizaPay2Model
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }
        
        public long Contato { get; set; }
        
        public string Tipo { get; set; }
        
        public string Status { get; set; }
        
        public string Situacao { get; set; }

        public int Usuario { get; set; }
        
        public decimal ValPagamento { get; set; }

        public string MerchantOrderId { get; set; }

        public string RetornoId { get; set; }

        /// <summary>
        /// As in GravaIdModel, this defaults to true, so omitting it marks the update as PayHub.
        /// </summary>
        public bool IsPayhub { get; set; } = true;
    }

    /// <summary>
    /// Gathers the state from checking a payment: which channels are in use, approval and rejection
    /// flags, and the transaction details found.
    /// </summary>
    public class BuscaPagamentoPayHubCtrlModel
    {
        public bool UtilizaPayHub { get; set; }
        
        public bool UtilizaPagarme { get; set; }
        
        public bool AchouPagamentoAprovado { get; set; }
        
        public bool UtilizaLinkDePagamento { get; set; }
        
        public bool PagamentoAprovado { get; set; }
        
        public bool PagamentoReprovado { get; set; }
        
        public bool EnviarEmailAprovado { get; set; }
        
        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        public string Nsu { get; set; } = "";
        
        public int StatusPagamento { get; set; }
        
        /// <summary>
        /// Null when no installment count is known.
        /// </summary>
        public int? Installments { get; set; }
        
        public decimal Amount { get; set; }
        
        /// <summary>
        /// A non-nullable char, so it holds '\0' when never set.
        /// </summary>
        public char TiposServicoOS { get; set; }
        
        public string OrderNumber { get; set; }
        
        public string AuthorizationCode { get; set; }
        
        public string PayerTransactionStatus { get; set; }
        
        public string RequestId { get; set; }
    }
}
