/*
 * Builds a single update payload from two inputs: the new proposal values and the identifying
 * fields of the proposal as originally stored. The constructor copies Empresa, Revenda and
 * Proposta from the original into the three Original* properties. It copies the new values,
 * including the new key, onto the properties inherited from VeiPropostaModel. One object therefore
 * carries both the key used to locate the stored row and the values to write, and the two keys may
 * differ.
 */
using MelveLin.DTO.Models.VeiculoCompartilhado;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Classe responsável por representar um VeiPropostaUpdateModel.
    /// </summary>
    public class VeiPropostaUpdateModel : VeiPropostaModel
    {

        /// <summary>
        /// Original Empresa;
        /// </summary>
        public int OriginalEmpresa { get; set; }

        /// <summary>
        /// Original Revenda;
        /// </summary>
        public int OriginalRevenda { get; set; }

        /// <summary>
        /// Original Proposta;
        /// </summary>
        public int OriginalProposta { get; set; }


        /// <summary>
        /// Both arguments must be non-null. The first access, registroOriginal.Empresa, throws
        /// NullReferenceException on a null registroOriginal, and the next line does the same for
        /// registroBase. Declaring this constructor removes the implicit parameterless one, so
        /// instances are built only through it. Any VeiPropostaModel property not assigned below
        /// keeps its default value, so a new field has to be added here to reach the update.
        /// </summary>
        public VeiPropostaUpdateModel(VeiPropostaModel registroBase, VeiPropostaBaseModel registroOriginal)
        {
            // The key fields are set in pairs: the Original* value comes from registroOriginal and
            // the inherited value from registroBase. For example, renumbering proposal 100 to 101
            // gives OriginalProposta = 100 and Proposta = 101.
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            OriginalProposta = registroOriginal.Proposta;
            Proposta = registroBase.Proposta;
            // From here on, every value comes from registroBase. registroOriginal contributes only
            // the three key values above.
            Vendedor = registroBase.Vendedor;
            NegociacaoFinal = registroBase.NegociacaoFinal;
            EmpresaVeiculo = registroBase.EmpresaVeiculo;
            Veiculo = registroBase.Veiculo;
            Contato = registroBase.Contato;
            DtaEmissao = registroBase.DtaEmissao;
            Situacao = registroBase.Situacao;
            DtaAprovacaoGerente = registroBase.DtaAprovacaoGerente;
            DtaAprovacaoFinanceiro = registroBase.DtaAprovacaoFinanceiro;
            ObservacaoInterna = registroBase.ObservacaoInterna;
            Pedido = registroBase.Pedido;
            TipoVenda = registroBase.TipoVenda;
            VdPagaFabrica = registroBase.VdPagaFabrica;
            PrimeiraMoto = registroBase.PrimeiraMoto;
            MarcaPrimeiraMoto = registroBase.MarcaPrimeiraMoto;
            ModeloMotoAnterior = registroBase.ModeloMotoAnterior;
            PedidoFord = registroBase.PedidoFord;
            DescArrendatario = registroBase.DescArrendatario;
            PropostaFib = registroBase.PropostaFib;
            LogRenault = registroBase.LogRenault;
            CodtributacaoVeiculo = registroBase.CodtributacaoVeiculo;
            BancoPedido = registroBase.BancoPedido;
            Observacao = registroBase.Observacao;
            PedidoFabrica = registroBase.PedidoFabrica;
            Comentarios = registroBase.Comentarios;
            VeiculoPremiacao = registroBase.VeiculoPremiacao;
            UsuLiberacaoPortaria = registroBase.UsuLiberacaoPortaria;
            DtaLiberacaoPortaria = registroBase.DtaLiberacaoPortaria;
            ClienteUsuario = registroBase.ClienteUsuario;
            CodRelacProprietario = registroBase.CodRelacProprietario;
            OrdemCompraCliente = registroBase.OrdemCompraCliente;
            ValPresenteVenda = registroBase.ValPresenteVenda;
            DtaCalculoCusteio = registroBase.DtaCalculoCusteio;
            PrcPublicoVd = registroBase.PrcPublicoVd;
            VlrDescontoVd = registroBase.VlrDescontoVd;
            PerDescontoVd = registroBase.PerDescontoVd;
            VlrComissaoVd = registroBase.VlrComissaoVd;
            PerComissaoVd = registroBase.PerComissaoVd;
            VlrCortesiaVd = registroBase.VlrCortesiaVd;
            NroProcessoVd = registroBase.NroProcessoVd;
            SegmentoVd = registroBase.SegmentoVd;
            NroNotaVd = registroBase.NroNotaVd;
            DtaBaixaVd = registroBase.DtaBaixaVd;
            DtaChegadaFabVd = registroBase.DtaChegadaFabVd;
            DtaEntregaVd = registroBase.DtaEntregaVd;
            DtaCreditoVd = registroBase.DtaCreditoVd;
            Observacao1Vd = registroBase.Observacao1Vd;
            Observacao2Vd = registroBase.Observacao2Vd;
            DtaEntradaSaidaNfe = registroBase.DtaEntradaSaidaNfe;
            MotivoCompra = registroBase.MotivoCompra;
            IdCredline = registroBase.IdCredline;
            TransferenciaAutomatica = registroBase.TransferenciaAutomatica;
            TipoIntegracaoFi = registroBase.TipoIntegracaoFi;
            EnviadoDatamart = registroBase.EnviadoDatamart;
            FirmOrder = registroBase.FirmOrder;
            ClienteProprietario = registroBase.ClienteProprietario;
            ClienteResponsavel = registroBase.ClienteResponsavel;
            TipoPinturaVd = registroBase.TipoPinturaVd;
            TipoVendaVd = registroBase.TipoVendaVd;
            PropostaMaster = registroBase.PropostaMaster;
            CodItemPedidoCompra = registroBase.CodItemPedidoCompra;
            IdIntegracao = registroBase.IdIntegracao;
            BarramentoIntegracao = registroBase.BarramentoIntegracao;
            NroSolicitacao = registroBase.NroSolicitacao;
            AceitaSms = registroBase.AceitaSms;
            AceitaWhatsapp = registroBase.AceitaWhatsapp;
            AceitaContatado = registroBase.AceitaContatado;
            RecebeEmail = registroBase.RecebeEmail;
            DoctosEcommerceValidados = registroBase.DoctosEcommerceValidados;
            PriralorRetailOrderNo = registroBase.PriralorRetailOrderNo;
            PriralorStatusIntegracao = registroBase.PriralorStatusIntegracao;
        }
    }
}
