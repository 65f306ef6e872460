/*
 * Builds the OAP service control report for one service order by gathering data from several
 * modules into one dataset. BuscarTipoEndereco first chooses which customer address type to use,
 * and that choice shapes the basic order data. The basic data then supplies the owner id, the
 * paying customer id and the contact that the later lookups depend on, so it has to be read first.
 * The dealership, the commercial data of both customers, the paying customer's record, the
 * complaints and the requested services are each inserted into their own dataset table before
 * GeraRelatorio renders the result.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Compartilhado.Modulos.Cadastro;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Oficina.Modulo
{
    public class RelatorioControleServicoOapModulo : BaseModulo
    {
        private const string NOME_RELATORIO = "RelatorioControleServicoOap";
        /// <summary>
        /// Recreated by each GeraRelatorio call and filled by PopulaDataSet before it is rendered.
        /// </summary>
        private RelControleServicoOapDS relControleServicoOapDataSet;
        private readonly GerRevendaModulo gerRevendaModulo;
        private readonly OfiOrdemServicoModulo ofiOrdemServicoModulo;
        private readonly OfiServicoOSModulo ofiServicoOSModulo;
        private readonly OfiSolicitacaoModulo ofiSolicitacaoModulo;
        private readonly FatClienteModulo fatClienteModulo;

        /// <summary>
        /// Both constructors build the helper modules on the base class's DbContext property, so
        /// they share the context the address query uses.
        /// </summary>
        public RelatorioControleServicoOapModulo() : base()
        {
            gerRevendaModulo = new GerRevendaModulo(DbContext);
            ofiOrdemServicoModulo = new OfiOrdemServicoModulo(DbContext);
            ofiServicoOSModulo = new OfiServicoOSModulo(DbContext);
            ofiSolicitacaoModulo = new OfiSolicitacaoModulo(DbContext);
            fatClienteModulo = new FatClienteModulo(DbContext);
        }

        public RelatorioControleServicoOapModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            gerRevendaModulo = new GerRevendaModulo(DbContext);
            ofiOrdemServicoModulo = new OfiOrdemServicoModulo(DbContext);
            ofiServicoOSModulo = new OfiServicoOSModulo(DbContext);
            ofiSolicitacaoModulo = new OfiSolicitacaoModulo(DbContext);
            fatClienteModulo = new FatClienteModulo(DbContext);
        }

        public byte[] GeraRelatorio(ControleServicoOapRequest request)
        {
            relControleServicoOapDataSet = new RelControleServicoOapDS();

            PopulaDataSet(request);

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, relControleServicoOapDataSet);
        }

        private void PopulaDataSet(ControleServicoOapRequest request)
        {
            // Resolved first because ObterDadosControleServicoOap needs the address type to pick
            // which address it reads.
            EnumTipoEndereco tipoEndereco = BuscarTipoEndereco(request);

            ControleServicoOapDadosBasicos dadosBasicos = ofiOrdemServicoModulo.ObterDadosControleServicoOap(request, tipoEndereco);
            // The owner and the paying customer go through the same lookup, each with its own
            // client id converted to long and the same basic data.
            ControleServicoOapDadosCliente dadosClienteProprietario = ClienteSimplificadoModulo.ObterDadosControleServicoOap((long)dadosBasicos.Cliente, dadosBasicos);
            ControleServicoOapDadosCliente dadosDadosComerciaisClientePagador = ClienteSimplificadoModulo.ObterDadosControleServicoOap((long)dadosBasicos.ClientePagador, dadosBasicos);
            // Dealership identification is built from the request's empresa and revenda alone,
            // without using the order data.
            DadosIdentificacaoRevendaParaOrcamento dadosRevenda = gerRevendaModulo.DadosIdentificacaoRevendaParaOrcamento(new IdentificadorBaseAtendimentoModel() { Empresa = request.Empresa, Revenda = request.Revenda });
            var dadosSolicitacao = ofiServicoOSModulo.ObterDadosControleServicoOap(request);
            // Complaints are looked up by the contact taken from the basic data, while the
            // requested services use the request directly.
            var dadosReclamacao = ofiSolicitacaoModulo.ObterDadosControleServicoOap(request, dadosBasicos.Contato);
            // The full customer record of the paying customer fills a table of its own, separate
            // from the commercial data above.
            FatClienteModel dadosBasicosClientePagador = fatClienteModulo.GetFatCliente(dadosBasicos.ClientePagador);

            // Single objects become one row each, while complaints and requested services are
            // converted to arrays so that each entry becomes its own row.
            GerenciadorDataSet.Insere(relControleServicoOapDataSet.dadosRevenda, dadosRevenda);
            GerenciadorDataSet.Insere(relControleServicoOapDataSet.dadosBasicos, dadosBasicos);
            GerenciadorDataSet.Insere(relControleServicoOapDataSet.dadosClienteProprietario, dadosClienteProprietario);
            GerenciadorDataSet.Insere(relControleServicoOapDataSet.dadosComerciaisClientePagador, dadosDadosComerciaisClientePagador);
            GerenciadorDataSet.Insere(relControleServicoOapDataSet.dadosBasicosClientePagador, dadosBasicosClientePagador);
            GerenciadorDataSet.Insere(relControleServicoOapDataSet.dadosReclamacoes, dadosReclamacao.ToArray());
            GerenciadorDataSet.Insere(relControleServicoOapDataSet.dadosSolicitacoes, dadosSolicitacao.ToArray());
        }

        private EnumTipoEndereco BuscarTipoEndereco(ControleServicoOapRequest request)
        {
            // The order number, empresa and revenda locate the contact of the order, and that
            // contact's customer supplies its mailing address setting.
            string queryTipoEndereco = @" select cli.endereco_mala
                               from fat_cliente cli,
                                    ofi_ordem_servico os,
                                    cac_contato cac
                              where cac.empresa = :Empresa
                                and cac.revenda = :Revenda
                                and os.nro_os = :NroOs
                                and cac.empresa = os.empresa
                                and cac.revenda = os.revenda
                                and cac.contato = os.contato
                                and cac.cliente = cli.cliente ";

            // When the query yields null, the Principal address type is used, so the report always
            // has an address type to pass on.
            return DbContext.ExecuteScalar<EnumTipoEndereco?>(queryTipoEndereco, request) ?? EnumTipoEndereco.Principal;
        }
    }
}
