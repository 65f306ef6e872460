/*
 * Records lost sales for counter atendimentos and closes them, commits stock for atendimento items
 * and lists those needing purchase providences, opens CRM contacts and atendimentos, and sends
 * quote summaries by SMS or WhatsApp, mixing SQL on tables such as PEC_PECA_BALCAO,
 * OFI_ATENDIMENTO and CAC_CONTATO with calls to other modules. Batch entry points pass each
 * contact in turn to the whole-atendimento RegistraVendaPerdidaAtendimentoBalcao, which cancels
 * WMS and e-commerce orders, records each line, may run CacIntegraCrmGM, then closes the contact
 * and deletes the atendimento. Static methods build an instance when they need DbContext or the
 * helper modules. Failures surface as BeltaroException with status codes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.IntegracaoWMSModel;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.DTO.Models.Atendimentos;
namespace MelveLin.Pecas.Compartilhado.Modulos
{
    /// <summary>
    /// The three constants are status codes handed to BeltaroException. The helper modules are
    /// built in Inicializa, which both constructors call, so they are set before any instance
    /// method runs. beltaroPromoMotorAlteraOpcaoModulo is set only by the second constructor and is
    /// otherwise null when it is handed to PecPecaDuasTributacoesModulo and
    /// AtendimentoBalcaoModulo.
    /// </summary>
    public class CompartilhadoPecasCRMModulo : BaseModulo
    {
        /// <summary>
        /// The batch methods compare an exception's status with this value to decide whether a
        /// failed contact is reported and skipped or the whole run is aborted; many validation
        /// messages in this class use it.
        /// </summary>
        public const int CodigoStatusWarning = 412;
        /// <summary>
        /// Used only when the call origin does not allow lost-sale registration in
        /// RegistraVendaPerdida.
        /// </summary>
        public const int CodigoErroDoFront = 503;
        /// <summary>
        /// Sent together with confirmation dialog data when the caller must confirm before going
        /// on; in InsereAtendimentoParaSimulacao, passing confirmaClienteDivergente as true skips
        /// that dialog.
        /// </summary>
        public const int CodigoStatusConfirmationRequired = 208;
        private SelPecaPaiSelectionModulo selPecaPai { get; set; }
        private FatClienteModulo fatClienteModulo { get; set; }
        private GerRevendaModulo gerRevendaModulo { get; set; }
        private WMSModulo wMS { get; set; }
        private FuncoesGerais funcoesGerais { get; set; }
        private PecParametrosDMSModulo pecParametroDMSModulo { get; set; }
        private PecPecaDuasTributacoesModulo pecPecaDuasTributacoesModulo { get; set; }
        private AtendimentoBalcaoModulo AtendimentoBalcaoModulo { get; set; }
        private IBeltaroPromoMotorAlteraOpcaoModulo beltaroPromoMotorAlteraOpcaoModulo { get; set; }

        /// <summary>
        /// Only AtendimentoBalcaoModulo receives the database context; the other helpers are
        /// created with their parameterless constructors.
        /// </summary>
        protected override void Inicializa(IMelveLinDbContext dbContext = null)
        {
            selPecaPai=new SelPecaPaiSelectionModulo();
            fatClienteModulo = new FatClienteModulo();
            gerRevendaModulo = new GerRevendaModulo();
            wMS = new WMSModulo();
            funcoesGerais = new FuncoesGerais();
            pecParametroDMSModulo = new PecParametrosDMSModulo();
            pecPecaDuasTributacoesModulo = new PecPecaDuasTributacoesModulo();
            AtendimentoBalcaoModulo = new AtendimentoBalcaoModulo(dbContext);
        }

        public CompartilhadoPecasCRMModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
            // When no context is given, the base class's DbContext property is passed on instead,
            // so the AtendimentoBalcaoModulo field works on the same context as this module.
            Inicializa(dbContext ?? DbContext);
        }

        /// <summary>
        /// Works like the other constructor but also keeps the promotion module, which
        /// ComprometerItem and InsereAtendimentoParaSimulacao pass to the modules they create.
        /// Instances built inside the static methods use the first constructor, so this field stays
        /// null there.
        /// </summary>
        public CompartilhadoPecasCRMModulo(IBeltaroPromoMotorAlteraOpcaoModulo beltaroPromoMotorAlteraOpcaoModulo,IMelveLinDbContext dbContext = null) : base(dbContext)
        {
            this.beltaroPromoMotorAlteraOpcaoModulo = beltaroPromoMotorAlteraOpcaoModulo;
            Inicializa(dbContext ?? DbContext);
        }

        /// <summary>
        /// Records a lost sale for one consulted item outside an atendimento. The steps run in a
        /// fixed order: origin check, client resolution, seller department lookup, contact creation
        /// when none was given, automatic motive choice, the lost-sale insert, and then finishing
        /// the contact and adding a providence. If no seller department is found, nothing is
        /// written. Otherwise the contact is finished and the providence is created even when the
        /// insert reports no item.
        /// </summary>
        public static string RegistraVendaPerdida(ParametrosRegistroVendaPerdidaModel dadosVendaPerdida)
        {
            // TestaOrigem is built from the request twice, here and in the client check below, so
            // both decisions read the same origin code.
            if (!SelPecaPaiOrigemModulo.TestaOrigem(dadosVendaPerdida).PermiteRegistroVendaPerdida())
            {
                throw new BeltaroException($"Origem do chamado ({dadosVendaPerdida.CodigoOrigem}) não permite registro de Venda Perdida", "", null, CodigoErroDoFront);
            }

            int depto, subdepto, tipoContato;
            // The client is replaced by the parts parameter's lost-sale client when it is missing
            // or zero, or when the origin asks for the default client. Example: Cliente 0 with a
            // parameter of 150 gives Cliente 150. A parameter of null or 0 stops here with error
            // 2360 as a warning.
            if (dadosVendaPerdida.Cliente == null || dadosVendaPerdida.Cliente == 0 || SelPecaPaiOrigemModulo.TestaOrigem(dadosVendaPerdida).RegistraVendaPerdidaComClienteDefault())
            {
                int? clienteDefault = PecParametroModulo.GetParametroClienteVendaPerdida(dadosVendaPerdida.Empresa, dadosVendaPerdida.Revenda);
                if (clienteDefault == null || clienteDefault == 0)
                {
                    throw new BeltaroException("[Erro 2360] É preciso informar Cliente Venda Perdida nos Parâmetros das Peças.", "", null, CodigoStatusWarning);
                }

                dadosVendaPerdida.Cliente = clienteDefault;
            }

            // depto and subdepto come back through out parameters and feed both the new contact
            // and the lost-sale insert. A false return skips every write below.
            if (PecVendaPerdidaModulo.AchaDepartamentoVendedor(dadosVendaPerdida, out depto, out subdepto))
            {
                var cacContatoModel = new CacContatoModulo();

                // A null or zero contact leads to a new one built from the CAC parameters. All
                // four parameters must be present, or a warning is raised before anything is
                // created. The new number is stored back into the request, so Contato.Value is set
                // for the calls further down.
                if (dadosVendaPerdida.Contato == null || dadosVendaPerdida.Contato == 0)
                {
                    PecParametrosNovoContato parametrosNovoContato = new PecParametroModulo().GetParametrosNovoContato(dadosVendaPerdida.Empresa, dadosVendaPerdida.Revenda);
                    if (parametrosNovoContato.FormaContato == null || parametrosNovoContato.TipoContato == null || parametrosNovoContato.SubtipoContato == null || parametrosNovoContato.OrigemTrafego == null)
                    {
                        throw new BeltaroException("Verifique parâmetros ausentes para identificação do contato na aba CAC - Manutenção de Parâmetros de Peças.", "", null, CodigoStatusWarning);
                    }

                    dadosVendaPerdida.Contato = cacContatoModel.NovoContato("A", "VENDA PERDIDA CONSULTA PEÇA", "P", "P", depto, parametrosNovoContato.TipoContato.GetValueOrDefault(0), parametrosNovoContato.SubtipoContato.GetValueOrDefault(0), dadosVendaPerdida.Usuario, dadosVendaPerdida.Usuario, dadosVendaPerdida.Cliente ?? 0, parametrosNovoContato.FormaContato ?? 0, parametrosNovoContato.OrigemTrafego ?? 0, dadosVendaPerdida.Empresa, dadosVendaPerdida.Revenda);
                    // tipoContato receives the forma de contato here, the same kind of value that
                    // ObterUsuarioFormaContato returns through its last out parameter. It is
                    // passed to NovaProvidencia later.
                    tipoContato = parametrosNovoContato.FormaContato ?? 0;
                }
                else
                {
                    int usuarioContato;
                    // Only the forma de contato from this lookup is used; usuarioContato is not
                    // read afterwards.
                    cacContatoModel.ObterUsuarioFormaContato(dadosVendaPerdida.Empresa, dadosVendaPerdida.Revenda, dadosVendaPerdida.Contato.Value, out usuarioContato, out tipoContato);
                }

                // A negative CodigoMotivo means no motive was chosen. With automatic registration
                // on, the price decides the motive: Preco 12.5 picks MotivoPrecoElevado and Preco
                // 0 picks MotivoIndisponivel. If the chosen parameter is null or not positive,
                // CodigoMotivo stays negative and is passed on unchanged.
                if (dadosVendaPerdida.CodigoMotivo < 0)
                {
                    PecParametroModel param = new PecParametroModulo().ObterRegistroPecParametro(dadosVendaPerdida.Empresa, dadosVendaPerdida.Revenda);
                    if (param.RegistrarVendaPerdidaAuto == 'S')
                    {
                        int? motivo = dadosVendaPerdida.Preco > 0 ? param.MotivoPrecoElevado : param.MotivoIndisponivel;

                        if (motivo.GetValueOrDefault(0) > 0)
                            dadosVendaPerdida.CodigoMotivo = motivo.Value;
                    }
                }

                bool venda = PecVendaPerdidaModulo.RegistraVendaPerdida(dadosVendaPerdida, dadosVendaPerdida.Contato.Value, depto, subdepto);
                // The contact is finished and the providence added whatever the insert returned,
                // so a run that registers no item still closes the contact.
                cacContatoModel.FinalizaContato(dadosVendaPerdida.Empresa, dadosVendaPerdida.Revenda, dadosVendaPerdida.Contato.Value, dadosVendaPerdida.DataProcessamento, true);
                new CacProvidenciaModulo().NovaProvidencia(dadosVendaPerdida.Empresa, dadosVendaPerdida.Revenda, dadosVendaPerdida.Contato.Value, dadosVendaPerdida.Usuario, dadosVendaPerdida.Usuario, tipoContato, 0, "VENDA PERDIDA CONSULTA PEÇA", null, -1, "", "", "S", "M", "N", "", dadosVendaPerdida.DataProcessamento);
                if (venda)
                {
                    return "Venda Perdida registrada com sucesso";
                }
                else
                {
                    return "Nenhum item foi registrado";
                }
            }
            else
            {
                return "Nenhum item foi registrado";
            }
        }

        /// <summary>
        /// The lost-sale flow runs only when the item was removed from the selection, and
        /// indiceItem is passed on as the item's ORDEM. A false return gives a failure message and
        /// nothing else happens.
        /// </summary>
        public static string ExcluiItemSelecionadoDoAtendimentoBalcao(ParametrosRegistroVendaPerdidaModel dadosVendaPerdida, int numeroDeOrdem, int indiceItem)
        {
            SelPecaPaiSelectionModulo modulo = new SelPecaPaiSelectionModulo();
            if (modulo.ExcluiItemSelecionado(dadosVendaPerdida, numeroDeOrdem, indiceItem))
            {
                return RegistraVendaPerdidaAtendimentoBalcao(dadosVendaPerdida, indiceItem);
            }

            return "Falha na exclusão do item";
        }

        /// <summary>
        /// Removes one item from a counter atendimento and records a lost sale for it unless the
        /// motive is negative. The e-commerce cancellation runs first in both cases and is limited
        /// to this item through ItemEstoque. When a sale is recorded, a separate CRM contact and
        /// atendimento are opened for the lost item, the sale is stored against that new contact,
        /// and that contact is closed. The quantity adjustment and the item removal act on the
        /// original atendimento.
        /// </summary>
        public static string RegistraVendaPerdidaAtendimentoBalcao(ParametrosRegistroVendaPerdidaModel dadosVendaPerdida, int? contadorItem)
        {
            // A separate instance is needed because CancelamentoPedidoCommerce is an instance
            // method that uses DbContext and funcoesGerais.
            CompartilhadoPecasCRMModulo compartilhadoPecasCRMModulo = new CompartilhadoPecasCRMModulo();
            EntradaCancelaCommerceModel entradaCancelaCommerce = new EntradaCancelaCommerceModel()
            {
                Empresa = dadosVendaPerdida.Empresa,
                Revenda = dadosVendaPerdida.Revenda,
                Contato = dadosVendaPerdida.Contato.Value,
                ItemEstoque = dadosVendaPerdida.CodigoEstoque
            };
            compartilhadoPecasCRMModulo.CancelamentoPedidoCommerce(entradaCancelaCommerce);
            // With a negative motive the item is removed without a lost-sale record, a new contact
            // or a new atendimento.
            if (dadosVendaPerdida.CodigoMotivo < 0)
            {
                AtendimentoBalcaoModulo.RemoveItemDoAtendimento(dadosVendaPerdida.Empresa, dadosVendaPerdida.Revenda, dadosVendaPerdida.Contato.Value, 
                    dadosVendaPerdida.Usuario, dadosVendaPerdida.CodigoEstoque, contadorItem, dadosVendaPerdida.DataProcessamento);

                return "Exclusão realizada sem o registro da venda perdida";
            }
            else
            {
                if (!dadosVendaPerdida.Contato.HasValue)
                {
                    throw new BeltaroException("Registro de venda perdida no atendimento balcão precisa informar o número do contato", "", null, 412);
                }

                // Stores the unit price net of its share of the discount, read from the
                // atendimento line before the line is removed below.
                dadosVendaPerdida.PrecoCompetitivo = CalculaPrecoComDesconto(dadosVendaPerdida.Empresa, dadosVendaPerdida.Revenda, dadosVendaPerdida.Contato.Value,
                    dadosVendaPerdida.CodigoEstoque, contadorItem);

                // The new contact copies the original contact's data. CriaAtendimento then uses
                // subdepto as the seller and refuses if an atendimento already exists for the new
                // number.
                CacDetalheContatoModel dadosContato = CriaNovoContato(dadosVendaPerdida.Empresa, dadosVendaPerdida.Revenda, dadosVendaPerdida.Contato.Value, dadosVendaPerdida.Usuario);

                // Unlike in RegistraVendaPerdida, the boolean result is ignored here, and depto
                // and subdepto are used as the method leaves them.
                PecVendaPerdidaModulo.AchaDepartamentoVendedor(dadosVendaPerdida, out int depto, out int subdepto);

                CriaAtendimento(dadosContato, subdepto, dadosVendaPerdida.DataProcessamento);
                bool venda = PecVendaPerdidaModulo.RegistraVendaPerdida(dadosVendaPerdida, dadosContato.Contato, depto, subdepto);

                // Closes the new lost-sale contact, not the original atendimento's contact, using
                // the user who opened it.
                EncerraContato(dadosContato.Empresa, dadosContato.Revenda, dadosContato.Contato, dadosContato.UsuarioAbriu, dadosVendaPerdida.DataProcessamento);
                // Runs before RemoveItemDoAtendimento, while the item is still part of the
                // atendimento, and uses the original contact and ORDEM.
                new PecPecaDuasTributacoesModulo().ExclusaoItemAtendimentoBalcaoAjusteQuantidadePecPecaBalcao(dadosVendaPerdida.Empresa, dadosVendaPerdida.Revenda, dadosVendaPerdida.Contato.Value,
                    dadosVendaPerdida.CodigoEstoque, contadorItem);
                AtendimentoBalcaoModulo.RemoveItemDoAtendimento(dadosVendaPerdida.Empresa, dadosVendaPerdida.Revenda, dadosVendaPerdida.Contato.Value, 
                    dadosVendaPerdida.Usuario, dadosVendaPerdida.CodigoEstoque, contadorItem, dadosVendaPerdida.DataProcessamento);

                if (venda)
                {
                    return "Exclusão efetuada com sucesso.";
                }
                else
                {
                    return "Nenhum registro foi feito";
                }
            }
        }

        /// <summary>
        /// Returns the unit price minus the per-unit discount of one atendimento line. Example:
        /// VAL_UNITARIO 100, VAL_DESCONTO 30 and QUANTIDADE 3 give 100 − 30/3 = 90. With QUANTIDADE
        /// 0 the whole discount is subtracted, giving 70, and the SQL never divides by zero. A null
        /// contadorItem matches lines whose ORDEM is NULL.
        /// </summary>
        private static double CalculaPrecoComDesconto(int empresa, int revenda, long contato, int codigoEstoque, int? contadorItem)
        {
            string sql = $@"SELECT CASE 
                        WHEN QUANTIDADE > 0.001 
                            THEN (VAL_UNITARIO - VAL_DESCONTO/QUANTIDADE) 
                            ELSE (VAL_UNITARIO - VAL_DESCONTO) 
                        END
                        FROM PEC_PECA_BALCAO
                        WHERE 
                            EMPRESA = {empresa}
                            AND REVENDA = {revenda}
                            AND ATENDE_BALCAO = {contato}
                            AND ITEM_ESTOQUE = {codigoEstoque} ";
            if (contadorItem.HasValue)
            {
                sql += $" AND ORDEM = {contadorItem.Value}";
            }
            else
            {
                sql += " AND ORDEM IS NULL ";
            }

            // A null result, such as a NULL column value, becomes 0.
            return Conexao.GetInstance().GetScalar<double?>(sql, typeof(double)).GetValueOrDefault(0);
        }

        /// <summary>
        /// Closes a CRM contact after a lost sale. Only FECHAR_CONTATO_CRM = 'N' keeps the contact
        /// open; a null result defaults to 'S'. When the contact is closed, its situation becomes
        /// 'F'/'P' and a "VENDA PERDIDA" closing providence is added with the contact's forma de
        /// contato. The atendimento situation is set to 9 in both cases.
        /// </summary>
        private static void EncerraContato(int empresa, int revenda, long contato, int usuario, DateTime? dataProcessamento)
        {
            string sqlFechamento = $@"
            SELECT FECHAR_CONTATO_CRM 
            FROM CAC_PARAMETRO
            WHERE EMPRESA = {empresa}
                AND REVENDA = {revenda} ";
            bool fechar = Conexao.GetInstance().GetScalar<char?>(sqlFechamento, typeof(char)).GetValueOrDefault('S') != 'N';
            AtendimentoBalcaoModulo modulo = new AtendimentoBalcaoModulo();
            if (fechar)
            {
                int formaContato = GetFormaContato(empresa, revenda, contato);
                modulo.AtualizaSituacaoContato(empresa, revenda, contato, 'F', 'P', dataProcessamento);
                new CacProvidenciaModulo().IncluiProvidenciaFechamentoVenda(empresa, revenda, contato, usuario, formaContato, 'F', 'P', 'P', "VENDA PERDIDA", dataProcessamento);
            }
            modulo.AtualizaSituacaoAtendimento(empresa, revenda, contato, 9);
        }

        /// <summary>
        /// Supplies the contact's FORMA_CONTATO to the closing providence in EncerraContato.
        /// </summary>
        private static int GetFormaContato(int empresa, int revenda, long contato)
        {
            string sql = $@"
                    SELECT FORMA_CONTATO 
                        FROM CAC_CONTATO
                    WHERE
                        EMPRESA = {empresa}
                        AND REVENDA = {revenda}
                        AND CONTATO = {contato} ";
            return Conexao.GetInstance().GetScalar<int>(sql);
        }

        /// <summary>
        /// Inserts the OFI_ATENDIMENTO row for a contact and refuses with error 2327 when one
        /// already exists. DTA_VALIDADE and CONTATO_ORIGEM are optional, so the column list and the
        /// VALUES list are extended under the same conditions and in the same order; changing one
        /// side without the other breaks the insert. The client fills both CLIENTE_EMISSAO_NF and
        /// CLIENTE_FATURAMENTO, and SITUACAO starts as '0'. The one call in this class leaves
        /// contatoOrigem at 0.
        /// </summary>
        private static void CriaAtendimento(CacDetalheContatoModel novoContato, int vendedor, DateTime? dataProcesamento, long contatoOrigem=0L)
        {
            if (AtendimentosDoContato(novoContato.Empresa, novoContato.Revenda, novoContato.Contato) > 0)
            {
                throw new BeltaroException("[Erro 2327] Erro ao criar o novo atendimento.", "", null, CodigoStatusWarning);
            }
            // Null means no validity parameter is set, and then DTA_VALIDADE is left out of the
            // insert.
            int? diasValidade = PecParametroModulo.GetParametroDiaValidadeAtendimento(novoContato.Empresa, novoContato.Revenda);
            string sql = @"INSERT INTO OFI_ATENDIMENTO
                ( EMPRESA, REVENDA, CONTATO,
                  ORIGEM, SITUACAO, USUARIO,
                  VENDEDOR, BRIRAZO_SOLICITACAO,
                  CLIENTE_EMISSAO_NF, CLIENTE_FATURAMENTO,
                  DTA_AGENDAMENTO ";
            if (diasValidade.HasValue)
            {
                sql += ", DTA_VALIDADE ";
            }
            if (contatoOrigem > 0)
            {
                sql += ", CONTATO_ORIGEM ";
            }
            sql += $" ) VALUES ( " +
                    $@"
                {novoContato.Empresa}, 
                {novoContato.Revenda},
                {novoContato.Contato},
                '{novoContato.Origem}',
                '0',
                {novoContato.UsuarioAbriu},
                {vendedor},
                1,
                {novoContato.Cliente},
                {novoContato.Cliente},
                {CNPUtils.PreparaSqlGravaData(dataProcesamento)} ";
            if (diasValidade.HasValue)
            {
                // The validity date comes from GerCalendario, using the processing date (or the
                // current time when none is given) and the configured number of days.
                DateTime dataValidade = GerCalendario.CalculaDataValidade(novoContato.Empresa, novoContato.Revenda, dataProcesamento ?? DateTime.Now, diasValidade.Value);
                sql += ", " + CNPUtils.DataPSql(dataValidade, Conexao.BancoDados()) + " ";
            }
            if (contatoOrigem > 0)
            {
                sql += $", {contatoOrigem} ";
            }
            sql += ")";
            Conexao.GetInstance().ManipulasiData(sql);
            // Runs after the insert, and only for a revenda whose MARCA is "GM".
            if (GerRevendaModulo.BuscaGerRevenda(novoContato.Empresa, novoContato.Revenda, "MARCA") == "GM")
            {
                CacServerLeadPecasGM.VerificaLeadPecasGM(novoContato.Empresa, novoContato.Revenda, novoContato.Cliente, novoContato.Contato);
            }
        }
        /// <summary>
        /// Cancels the WMS orders (romaneios) of an atendimento before a lost sale. It refuses when
        /// OFI_PECA_SOLICITADA has items with ROMANEIO = 'S' or when the WMS status is anything
        /// other than "PARADO". A failed status query is turned into its own error. Each distinct
        /// sales romaneio (TIPO 'V') is then cancelled in turn. The first one not answered with
        /// "true" throws, and the later ones are not attempted. Returns one line per cancelled
        /// order, or an empty string when there are none.
        /// </summary>
        private string CancelaPedidoWMS(int empresa, int revenda, long contato)
        {
            CancelaPedidoWMSModel pedidoWMSEntrada = new CancelaPedidoWMSModel();
            PedidosCanceladosWMS pedidosCanceladosWMS = new PedidosCanceladosWMS();
            // The returned flag is not used here; the caller has already checked that WMS
            // integration is on.
            gerRevendaModulo.ObtemIntegracaoWMS(empresa, revenda);

            string situacaoPedido = "";
            bool cancelamento = false;
            string retornoCancelaPedido = "";
            string retornoMensagemCancelamento = "";

            // Verifica se O.S. foi para agendamento e sem itens requisitados pelo PV. Senão, cancela nao realiza a confirmação.
            string query = $@"Select count(ITEM_ESTOQUE) from OFI_PECA_SOLICITADA
                              WHERE EMPRESA = {empresa}
                                and REVENDA = {revenda}
                                and CONTATO = {contato}
                                and ROMANEIO = 'S'";
            if (DbContext.ExecuteScalar<int>(query) > 0)
            {
                throw new BeltaroException("O.S. possui itens requisitados no agendamento. \\r\\n O cancelamento automático do pedido no WMS não pode ser realizado.", null, 500);
            }

            //Verifica se pode ser cancelado no WMS. Caso o pedido esteja em andamento o cancelamento não é possível.
            try
            {
                // The original exception is replaced, so its text does not reach the message.
                situacaoPedido = wMS.ConsultaSituacaoPedido(empresa, revenda, contato);
            }
            catch
            {
                throw new BeltaroException("Erro ao consultar status do(s) pedido(s) no WMS ", null, 500);
            }

            // Only the exact text "PARADO" allows cancellation; any other value, including an
            // empty one, throws.
            if (situacaoPedido == "PARADO")
            {
                cancelamento = true;
            }
            else
            {
                throw new BeltaroException("Não é possível realizar o cancelamento automático do \\r\\n pedido. A separação do pedido já está em andamento.", null, 500);
            }

            //Efetua o cancelamento dos pedidos criados em aguardo no WMS para esta O.S.
            if (cancelamento)
            {
                query = $@"SELECT distinct ROMANEIO as Romaneio from PEC_ROMANEIO
                                    where EMPRESA = {empresa}
                                    and REVENDA = {revenda}
                                    and CONTATO = {contato}
                                    and TIPO = 'V'";
                // PedidoWMS rows are filled from the Romaneio alias. DISTINCT keeps one
                // cancellation request per romaneio even when several rows share it.
                List<PedidoWMS> pedidos = DbContext.ObterLista<PedidoWMS>(query);

                if (pedidos.Count > 0)
                {
                    foreach (var pedido in pedidos)
                    {
                        pedidoWMSEntrada.NumeroPedido = pedido.Romaneio;
                        // IpWms and Porta are sent empty on each request.
                        pedidoWMSEntrada.IpWms = "";
                        pedidoWMSEntrada.Porta = "";

                        try
                        {
                            retornoCancelaPedido = wMS.CancelaPedido(pedidoWMSEntrada, empresa, revenda);
                        }
                        catch (Exception ex)
                        {
                            throw new BeltaroException($"Erro ao cancelar o pedido [{pedido.Romaneio}] no WMS: {ex}", null, 0);
                        }

                        // Pairs of double quotes become pairs of single quotes before the check,
                        // and success requires the response to be exactly the text true.
                        retornoCancelaPedido = retornoCancelaPedido.Replace("\"\"", "''");
                        if (retornoCancelaPedido == "true")
                        {
                            pedidosCanceladosWMS.PedidosCancelados = "Pedido [" + pedido.Romaneio + "] cancelado com sucesso no WMS.";
                            retornoMensagemCancelamento += pedidosCanceladosWMS + "\n";
                        }
                        else
                        {
                            throw new BeltaroException("Erro ao cancelar o pedido [" + pedido.Romaneio + "] no WMS: " + retornoCancelaPedido, null, 0);
                        }
                    }
                }
            }
            return retornoMensagemCancelamento;
        }

        /// <summary>
        /// Records an e-commerce cancellation for an atendimento found in PEC_PEDIDO_ECOMMERCE.
        /// Without such a row, or with an empty ID_ECOMMERCE, it does nothing. A new ID_EXCEPTION
        /// and the database time are taken first. Then one CANCELLATION header and one item row per
        /// atendimento line are inserted in a single transaction and committed together, and any
        /// failure rolls back both kinds of rows.
        /// </summary>
        private void CancelamentoPedidoCommerce(EntradaCancelaCommerceModel entrada)
        {
            string sql = @"SELECT 
                          ID_ECOMMERCE IdCommerce, 
                          FULFILLMENT_ID IdFulfillment
                        FROM PEC_PEDIDO_ECOMMERCE
                        WHERE 
                            EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND CONTATO = :Contato
                    ";
            DadosCancelaCommerce dadosCancelaCommerce = DbContext.Obter<DadosCancelaCommerce>(sql, parameters: new { entrada.Empresa, entrada.Revenda, entrada.Contato });
            if (dadosCancelaCommerce != null && !string.IsNullOrEmpty(dadosCancelaCommerce.IdCommerce))
            {
                // Taken before the transaction opens. The same value links the header and every
                // item row through ID_EXCEPTION and OrdemException.
                int novaOrdem = funcoesGerais.BuscaProximoNumero(entrada.Empresa, entrada.Revenda, "ID_EXCEPTION", "PEC_ECOMMERCE_ORDER_EXCEPTION");
                // The same timestamp fills both DTA_CRIACAO and DTA_ATUALIZA.
                DateTime dataAtual = funcoesGerais.DataHoraBD();
                DbTransaction trans = DbContext.BeginTrasaction();
                try
                {
                    string sqlInsert = $@" INSERT INTO PEC_ECOMMERCE_ORDER_EXCEPTION (
                                ID_EXCEPTION, 
                                ID_ECOMMERCE, 
                                EMPRESA, 
                                REVENDA, 
                                CONTATO, 
                                DTA_CRIACAO,
                                FULFILLMENT_ID, 
                                TREATMENT_ID, 
                                TIPO, 
                                DTA_ATUALIZA, 
                                RAZAO_CANCELAMENTO
                                , REEMBOLSO_REFUND, DEVOLUCAO_RETURN, TEM_TRATAMENTO) VALUES ( 
                                :NovoIdException,
                                :IdCommerce,
                                :Empresa,
                                :Revenda,
                                :Contato,
                                :dataAtual,
                                :IdFulfillment,
                                null,
                                'CANCELLATION',
                                :dataAtual,
                                'Item sem estoque',
                                'N', 'S', 'N' )
                                ";
                    
                    DbContext.Execute(sqlInsert, new { NovoIdException = novaOrdem, dadosCancelaCommerce.IdCommerce, entrada.Empresa, entrada.Revenda, entrada.Contato, dataAtual, dadosCancelaCommerce.IdFulfillment }, trans);
                    sql = @" SELECT 
                                    ITEM_ESTOQUE ItemEstoque, 
                                    QUANTIDADE Quantidade, 
                                    VAL_TOTAL ValorItens, 
                                    VAL_FRETE ValorFrete 
                                  FROM PEC_PECA_BALCAO 
                                  WHERE 
                                    EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND ATENDE_BALCAO = :Contato ";
                    // ItemEstoque 0 selects every line of the atendimento, which is what the
                    // whole-atendimento path passes. A positive value keeps only that item, which
                    // is what the single-item path passes as its CodigoEstoque. The whole entrada
                    // object supplies the named parameters.
                    if (entrada.ItemEstoque > 0)
                    {
                        sql += @" AND ITEM_ESTOQUE = :ItemEstoque ";
                    }

                    List<DadosItensCancelaCommerce> dadosItensCancelaCommerces = DbContext.ObterLista<DadosItensCancelaCommerce>(sql, parameters: entrada);
                    // ID_ITEM numbering starts at 1 for each exception and follows the order in
                    // which the query returns rows, so three lines get 1, 2 and 3.
                    int sequencia = 1;
                    foreach (DadosItensCancelaCommerce item in dadosItensCancelaCommerces)
                    {
                        EntradaCancelaItemPedidoCommerceModel entradaCancelaItemPedidoCommerce = new EntradaCancelaItemPedidoCommerceModel();
                        entradaCancelaItemPedidoCommerce.Empresa = entrada.Empresa;
                        entradaCancelaItemPedidoCommerce.Revenda = entrada.Revenda;
                        entradaCancelaItemPedidoCommerce.Contato = entrada.Contato;
                        entradaCancelaItemPedidoCommerce.ItemEstoque = item.ItemEstoque;
                        entradaCancelaItemPedidoCommerce.OrdemException = novaOrdem;
                        entradaCancelaItemPedidoCommerce.IdPedidoCommerce = dadosCancelaCommerce.IdCommerce;
                        entradaCancelaItemPedidoCommerce.Sequencia = sequencia;
                        entradaCancelaItemPedidoCommerce.Quantidade = item.Quantidade;
                        entradaCancelaItemPedidoCommerce.ValorItens = item.ValorItens;
                        entradaCancelaItemPedidoCommerce.ValorFrete = item.ValorFrete;
                        
                        // Each item insert runs in trans, so the items and the header commit or
                        // roll back together.
                        CancelaItemPedidoCommerce(entradaCancelaItemPedidoCommerce, trans);
                        sequencia++;
                    }
                    DbContext.CommitTransaction(trans);
                }
                catch (Exception ex)
                {
                    DbContext.RollbackTransaction(trans);
                    // BeltaroException passes through unchanged. Any other error is wrapped as a
                    // 500.
                    throw ex is BeltaroException ? ex as BeltaroException : new BeltaroException(ex, "Falha ao atualizar campo: " + BeltaroException.MensagemResumida(ex.ToString()), ex.ToString(), new System.Diagnostics.StackTrace(true), 500);
                }
            }
        }
        /// <summary>
        /// Writes one item row of an e-commerce cancellation. SKU_ID is built as
        /// empresa:revenda-item-public code. For Empresa 1, Revenda 2, ItemEstoque 345 and
        /// ITEM_ESTOQUE_PUB "X9" it is "1:2-345-X9". The public code lookup runs without the
        /// transaction; only the insert uses it.
        /// </summary>
        private void CancelaItemPedidoCommerce(EntradaCancelaItemPedidoCommerceModel entrada, DbTransaction transacao)
        {
            string sqlSku = @" SELECT ITEM_ESTOQUE_PUB 
                          FROM PEC_ITEM_ESTOQUE 
                          WHERE 
                            EMPRESA = :Empresa 
                            AND ITEM_ESTOQUE = :ItemEstoque";
            
            string idSKu = DbContext.ObterScalar<string>(sqlSku, parameters: new { entrada.Empresa, entrada.ItemEstoque });
            string skuId = entrada.Empresa + ":" + entrada.Revenda + "-" + entrada.ItemEstoque + "-" + idSKu;
            string sql = @"INSERT INTO PEC_ECOM_ORDER_EXCP_ITEMS (
                               EMPRESA, 
                               REVENDA, 
                               CONTATO, 
                               ID_ECOMMERCE, 
                               ID_EXCEPTION, 
                               ID_ITEM,
                               QUANTITY, 
                               PRECO, 
                               FRETE, 
                               SKU_ID ) VALUES( 
                               :Empresa,
                               :Revenda,
                               :Contato,
                               :IdPedidoCommerce,
                               :OrdemException,
                               :Sequencia,
                               :Quantidade,
                               :ValorItens,
                               :ValorFrete,
                               :IdSKU )";
            DbContext.Execute(sql, new
            {
                entrada.Empresa,
                entrada.Revenda,
                entrada.Contato,
                entrada.IdPedidoCommerce,
                entrada.OrdemException,
                entrada.Sequencia,
                entrada.Quantidade,
                entrada.ValorItens,
                entrada.ValorFrete,
                IdSKU = skuId
            }, transacao);
        }
        /// <summary>
        /// Ends a whole counter atendimento as lost, in this order. First the WMS cancellation runs
        /// when the revenda integrates, and its error stops everything before any other change.
        /// Then the e-commerce orders of all lines are cancelled, a lost-sale record is written per
        /// line when the first motive is not negative, and the CacIntegraCrmGM calls run when that
        /// integration applies. Last comes the clean-up that releases quantities and stock, closes
        /// the contact, deletes the atendimento and cancels its budgets. MotivosPerda must hold at
        /// least one motive.
        /// </summary>
        public static string RegistraVendaPerdidaAtendimentoBalcao(ParametrosRegistroAtendimentoPerdidoModel dadosVendaPerdida)
        {
            CompartilhadoPecasCRMModulo modulo = new CompartilhadoPecasCRMModulo();
            GerRevendaModulo revendaModulo = new GerRevendaModulo();
            int motivoVendaPerdida = dadosVendaPerdida.MotivosPerda[0].CodigoMotivo;
            // vendaPerdida[0] counts lines that got the first motive and vendaPerdida[1] counts
            // the rest. The GM path uses these counts to pick the motive it reports.
            int[] vendaPerdida = { 0, 0 };
            char revendaIntegraWMS = revendaModulo.ObtemIntegracaoWMS(dadosVendaPerdida.Empresa, dadosVendaPerdida.Revenda);

            string mensagemErro = "";
            if (revendaIntegraWMS == 'S')
            {
                // The returned lines for cancelled orders are appended to the final success
                // message.
                mensagemErro = modulo.CancelaPedidoWMS(dadosVendaPerdida.Empresa, dadosVendaPerdida.Revenda, dadosVendaPerdida.Contato);
            }

            EntradaCancelaCommerceModel entradaCancelaCommerce = new EntradaCancelaCommerceModel()
            {
                Empresa = dadosVendaPerdida.Empresa,
                Revenda = dadosVendaPerdida.Revenda,
                Contato = dadosVendaPerdida.Contato,
                ItemEstoque = 0
            };
            modulo.CancelamentoPedidoCommerce(entradaCancelaCommerce);

            // A negative first motive skips the per-line records, but the cancellations above and
            // the clean-up below still run.
            if (motivoVendaPerdida >= 0)
            {
                // PRECO_COMPETITIVO uses the same net-price formula as CalculaPrecoComDesconto,
                // cast to numeric(20,4) in SQL.
                string sqlItens = $@"SELECT ITEM_ESTOQUE, 
                        QUANTIDADE,
                        QTDE_DISPONIVEL,
                        VAL_UNITARIO,
                        CASE 
                        WHEN QUANTIDADE > 0.001 
                            THEN CAST ((VAL_UNITARIO - VAL_DESCONTO/QUANTIDADE) as numeric(20,4))
                            ELSE CAST ((VAL_UNITARIO - VAL_DESCONTO) as numeric(20,4))
                        END PRECO_COMPETITIVO
                        FROM PEC_PECA_BALCAO
                        WHERE 
                            EMPRESA = {dadosVendaPerdida.Empresa}
                            AND REVENDA = {dadosVendaPerdida.Revenda}
                            AND ATENDE_BALCAO = {dadosVendaPerdida.Contato}";
                DataSet itens = Conexao.GetInstance().GetData(sqlItens);

                foreach (DataRow item in itens.Tables[0].Rows)
                {
                    // A value that does not parse leaves 0; the same holds for both quantities
                    // below.
                    int.TryParse(item["ITEM_ESTOQUE"].ToString(), out int estoque);
                    ParametrosRegistroVendaPerdidaModel paramItem = new ParametrosRegistroVendaPerdidaModel { CodigoEstoque = estoque };
                    double.TryParse(item["QUANTIDADE"].ToString(), out double quantidade1);
                    double.TryParse(item["QTDE_DISPONIVEL"].ToString(), out double quantidade2);
                    // Example with automatic motives [A, B]: QUANTIDADE 5 and QTDE_DISPONIVEL 2
                    // give A, counted in vendaPerdida[0]. QUANTIDADE 1 and QTDE_DISPONIVEL 4 give
                    // B, counted in vendaPerdida[1].
                    paramItem.CodigoMotivo = EscolheMotivoVendaPerdida(dadosVendaPerdida.MotivosPerda, quantidade1, quantidade2);
                    if (paramItem.CodigoMotivo == motivoVendaPerdida)
                        vendaPerdida[0]++;
                    else
                        vendaPerdida[1]++;
                    paramItem.CodigoOrigem = dadosVendaPerdida.CodigoOrigem;
                    // Convert.ToInt32 throws OverflowException for a contact number above
                    // Int32.MaxValue.
                    paramItem.Contato = Convert.ToInt32(dadosVendaPerdida.Contato);
                    paramItem.DataProcessamento = dadosVendaPerdida.DataProcessamento;
                    paramItem.Empresa = dadosVendaPerdida.Empresa;
                    paramItem.Preco = double.TryParse(item["VAL_UNITARIO"].ToString(), out double valor) ? valor : 0;
                    paramItem.PrecoCompetitivo = double.TryParse(item["PRECO_COMPETITIVO"].ToString(), out double precoComp) ? precoComp : 0;
                    // Convert.ToInt32 on a double rounds to the nearest integer, with ties going
                    // to the even number: 2.5 becomes 2 and 3.5 becomes 4.
                    paramItem.Quantidade = Convert.ToInt32(quantidade1);
                    paramItem.Revenda = dadosVendaPerdida.Revenda;
                    paramItem.Usuario = dadosVendaPerdida.Usuario;
                    PecVendaPerdidaModulo.AchaDepartamentoVendedor(paramItem, out int depto, out int subdepto);
                    // Each line is recorded against the atendimento's own contact, and the return
                    // value is not checked.
                    PecVendaPerdidaModulo.RegistraVendaPerdida(paramItem, dadosVendaPerdida.Contato, depto, subdepto);
                }
            }

            // The first motive is sent unless more lines got another motive. Example: counts [1,
            // 3] switch to MotivosPerda[1], and counts [2, 2] keep the first motive. The motive is
            // mapped by BuscaMotivoGM, and only a positive mapped value triggers the three calls.
            // They run in order, with fecha set only on the last one.
            if (CacIntegraCrmGM.VerificaIntegracao(dadosVendaPerdida.Empresa, dadosVendaPerdida.Revenda, dadosVendaPerdida.Contato))
            {
                if (vendaPerdida[1] > vendaPerdida[0])
                {
                    motivoVendaPerdida = dadosVendaPerdida.MotivosPerda[1].CodigoMotivo;
                }
                int motivoGM = CacIntegraCrmGM.cacIntegraCrmGM.BuscaMotivoGM(dadosVendaPerdida.Empresa, dadosVendaPerdida.Revenda, motivoVendaPerdida);
                if (motivoGM > 0)
                {
                    try
                    {
                        CacIntegraCrmGM.FazIntegracao(new CacFazIntegracaoGM
                        {
                            empresa = dadosVendaPerdida.Empresa,
                            revenda = dadosVendaPerdida.Revenda,
                            contato = dadosVendaPerdida.Contato,
                            metodo = 4,
                            motivoGM = motivoGM,
                            opcao = dadosVendaPerdida.ClienteContactado.GetValueOrDefault(),
                            fecha = false,
                            veiculoNovo = false
                        });

                        CacIntegraCrmGM.FazIntegracao(new CacFazIntegracaoGM
                        {
                            empresa = dadosVendaPerdida.Empresa,
                            revenda = dadosVendaPerdida.Revenda,
                            contato = dadosVendaPerdida.Contato,
                            metodo = 6,
                            motivoGM = motivoGM,
                            opcao = false,
                            fecha = false,
                            veiculoNovo = false
                        });

                        CacIntegraCrmGM.FazIntegracao(new CacFazIntegracaoGM
                        {
                            empresa = dadosVendaPerdida.Empresa,
                            revenda = dadosVendaPerdida.Revenda,
                            contato = dadosVendaPerdida.Contato,
                            metodo = 9,
                            motivoGM = -1,
                            opcao = false,
                            fecha = true,
                            veiculoNovo = false
                        });
                    }
                    catch (Exception ex)
                    {
                        // Any failure is rethrown with only its message, so the original type and
                        // stack are lost, and the clean-up below does not run.
                        throw new BeltaroException(ex.Message);
                    }
                }
            }

            // The clean-up runs in this order. EncerraContato sets the atendimento situation to 9
            // just before DeletaAtendimento removes the atendimento, and the budgets are cancelled
            // last using the origin's parts check.
            AtendimentoBalcaoModulo.RetiraQuantidadeDaOrdem(dadosVendaPerdida.Empresa, dadosVendaPerdida.Revenda, dadosVendaPerdida.Contato, dadosVendaPerdida.DataProcessamento ?? DateTime.Now);
            AtendimentoBalcaoModulo.CancelaStatusProvidenciaAtendimento(dadosVendaPerdida.Empresa, dadosVendaPerdida.Revenda, dadosVendaPerdida.Contato);
            AtendimentoBalcaoModulo.DescomprometeItensDoAtendimento(dadosVendaPerdida.Empresa, dadosVendaPerdida.Revenda, dadosVendaPerdida.Contato, dadosVendaPerdida.Usuario, dadosVendaPerdida.DataProcessamento);
            EncerraContato(dadosVendaPerdida.Empresa, dadosVendaPerdida.Revenda, dadosVendaPerdida.Contato, dadosVendaPerdida.Usuario, dadosVendaPerdida.DataProcessamento);
            new ForAutoBuscaPedidoStatusModulo(dadosVendaPerdida.Empresa, dadosVendaPerdida.Revenda, "CANCELADO", 0L, null, null).ValidaDadosParaInsercaoForAutoBuscaPedidoStatus(dadosVendaPerdida.Contato, 2);
            AtendimentoBalcaoModulo.DeletaAtendimento(dadosVendaPerdida.Empresa, dadosVendaPerdida.Revenda, dadosVendaPerdida.Contato);
            new ManipulaOrcamentoModulo().CancelaOrcamentos(dadosVendaPerdida, dadosVendaPerdida.DataProcessamento, SelPecaPaiOrigemModulo.TestaOrigem(dadosVendaPerdida).VerificaOrigemPecas());

            // With WMS integration, the cancellation lines follow the success text, one per
            // cancelled order.
            if (revendaIntegraWMS == 'S')
            {
                return "Exclusão efetuada com sucesso.\n" + mensagemErro;
            }
            else
                return "Exclusão efetuada com sucesso.";
        }

        /// <summary>
        /// Scheduled job that ends stale counter atendimentos as lost sales. It reads the agenda
        /// configuration and lists the atendimentos. It keeps only open ones (Situacao "A") whose
        /// DataValidade, or DataContato when DataValidade is null, is not after the limit. Those
        /// are sent through the batch method with one non-automatic motive and servicoAgendado set.
        /// </summary>
        public static List<StatusContatosPerdidosModel> ExecutaAgendaVendaPerdida(int menu, int contador)
        {
            AgendaConsultaBalcaoModulo modulo = new AgendaConsultaBalcaoModulo();
            AgendaConsultaAtendimentoModel configAgenda = modulo.ObterConfiguracaoAgendaConsultaAtendimento(menu, contador);
            List<PecConsultaAtendimentoBalcaoModel> lstAtendimentos = modulo.ObterAtendimentos(configAgenda.ParametrosFiltro, configAgenda.DataProcessamento, false);

            int validadeContato = PecParametroModulo.GetParametroDiaValidadeAtendimento(configAgenda.Empresa, configAgenda.Revenda) ?? 0;
            // The limit is the processing date minus the validity days. Example: processing time T
            // and 5 days give T − 5 days. An atendimento valid until T − 3 days is removed, while
            // one contacted at T − 8 days with no DataValidade is processed. A missing parameter
            // gives 0 days, so the limit is T itself.
            DateTime dataLimite = (configAgenda.DataProcessamento ?? DateTime.Now).AddDays(-validadeContato);
            // Remove Dta Contatos que estejam dentro da validade
            lstAtendimentos.RemoveAll(x => (x.DataValidade ?? x.DataContato) > dataLimite);
            // Remove Dta Contatos que estejam F ou P
            lstAtendimentos.RemoveAll(x => x.Situacao != "A");

            List<long> contatos = new List<long>();
            foreach (var atendimento in lstAtendimentos)
            {
                contatos.Add(atendimento.Contato);
            }
            List<MotivoVendaPerdidaModel> motivosAgenda = new List<MotivoVendaPerdidaModel>();
            // Only one motive is supplied. With RegistroAutomatico "N" every line receives it, so
            // vendaPerdida[1] stays 0 and MotivosPerda[1] is never read. A missing parameter
            // becomes motive 0, which is not negative, so line records are still written.
            motivosAgenda.Add(new MotivoVendaPerdidaModel
            {
                CodigoMotivo = PecParametroModulo.GetParametroMotivoEncerraAtendimento(configAgenda.Empresa, configAgenda.Revenda) ?? 0,
                DescricaoMotivo = "Motivo encerramento automatico",
                MensagemAlerta = "",
                RegistroAutomatico = "N",
                TipoMotivo = "P"
            });
            // The processing date, user, empresa and revenda come from the agenda configuration,
            // and CodigoOrigem 6 is passed as the origin.
            return RegistraVendaPerdidaConsultaAtendimentoBalcao(new ParametrosRegistroAtendimentosPerdidosModel
            {
                CodigoOrigem = 6,
                Contato = contatos,
                DataProcessamento = configAgenda.DataProcessamento,
                Empresa = configAgenda.Empresa,
                Revenda = configAgenda.Revenda,
                Usuario = configAgenda.Usuario,
                MotivosPerda = motivosAgenda
            }, true);
        }

        /// <summary>
        /// Ends each listed atendimento as a lost sale and reports one status per contact, in input
        /// order. Each contact must pass the finished, romaneio and purchase-providence checks
        /// before RegistraVendaPerdidaAtendimentoBalcao runs. A warning-level BeltaroException
        /// marks the contact as not removed, stores its text in OBS_PECAS and moves on to the next
        /// contact. Any other error stops the batch, and contacts already processed keep their
        /// changes.
        /// </summary>
        public static List<StatusContatosPerdidosModel> RegistraVendaPerdidaConsultaAtendimentoBalcao(ParametrosRegistroAtendimentosPerdidosModel dadosVendaPerdida, bool servicoAgendado = false)
        {
            List<StatusContatosPerdidosModel> retorno = new List<StatusContatosPerdidosModel>();
            ParametrosRegistroAtendimentoPerdidoModel dadosPerdidos = new ParametrosRegistroAtendimentoPerdidoModel
            {
                CodigoOrigem = dadosVendaPerdida.CodigoOrigem,
                Contato = 0,
                DataProcessamento = dadosVendaPerdida.DataProcessamento,
                Empresa = dadosVendaPerdida.Empresa,
                MotivosPerda = dadosVendaPerdida.MotivosPerda,
                Revenda = dadosVendaPerdida.Revenda,
                Usuario = dadosVendaPerdida.Usuario
            };
            PecConsultaCondicoesNoAtendimentoBalcaoModulo peModulo = new PecConsultaCondicoesNoAtendimentoBalcaoModulo();
            foreach (long contato in dadosVendaPerdida.Contato)
            {
                // One request object is reused and only Contato changes, so anything the called
                // methods change on it carries over to the next contact.
                dadosPerdidos.Contato = contato;
                string motivoNaoExclusao = "Não implementado";
                bool contatoRemovido = false;
                try
                {
                    peModulo.VerificaAtendimentoFinalizado(dadosPerdidos);
                    peModulo.VerificaItensRomaneio(dadosPerdidos, servicoAgendado);
                    peModulo.VerificaItensComProvidenciaDeCompra(dadosPerdidos, servicoAgendado);
                    // On success, MotivoNaoExclusao holds the success message returned by the
                    // call.
                    motivoNaoExclusao = RegistraVendaPerdidaAtendimentoBalcao(dadosPerdidos);
                    contatoRemovido = true;
                }
                catch (Exception ex)
                {
                    // The type is compared exactly. A subclass of BeltaroException takes the else
                    // branch and is rewrapped as a 500 error that aborts the batch.
                    if (ex.GetType() == typeof(BeltaroException))
                    {
                        BeltaroException exp = (BeltaroException)ex;
                        if (exp.GetStatusCode() == CodigoStatusWarning)
                        {
                            // The warning's error object, as text, becomes the reason returned to
                            // the caller and written to the atendimento.
                            motivoNaoExclusao = exp.GetErrorObject().ToString();
                            RegistraObservacaoProblemaParaVendaPerdida(dadosPerdidos.Empresa, dadosPerdidos.Revenda, contato, motivoNaoExclusao);
                        }
                        else
                        {
                            throw exp;
                        }
                    }
                    else
                    {
                        throw new BeltaroException(ex, "Erro ao registrar venda perdida", BeltaroException.MensagemResumida(ex.Message) + ex.ToString(), new System.Diagnostics.StackTrace(true), 500);
                    }
                }
                StatusContatosPerdidosModel statusContatosPerdidos = new StatusContatosPerdidosModel
                {
                    Contato = contato,
                    ContatoRemovido = contatoRemovido,
                    MotivoNaoExclusao = motivoNaoExclusao
                };
                retorno.Add(statusContatosPerdidos);
            }

            return retorno;
        }

        /// <summary>
        /// Works like RegistraVendaPerdidaConsultaAtendimentoBalcao, but each contact carries its
        /// own empresa and revenda. Empresas, Revendas and Contato are read at the same index, and
        /// the loop runs over Contato, so the other two lists need at least as many entries.
        /// Warnings and errors follow the same exact-type rule.
        /// </summary>
        public static List<StatusContatosPerdidosModel> RegistraVendaPerdidaConsultaAtendimentoBalcaoMultiRevenda(ParametrosRegistroAtendimentosPerdidosMultiRevendaModel dadosVendaPerdida, bool servicoAgendado = false)
        {
            List<StatusContatosPerdidosModel> retorno = new List<StatusContatosPerdidosModel>();
            ParametrosRegistroAtendimentoPerdidoModel atendimentoPerdido = new ParametrosRegistroAtendimentoPerdidoModel
            {
                CodigoOrigem = dadosVendaPerdida.CodigoOrigem,
                Contato = 0,
                DataProcessamento = dadosVendaPerdida.DataProcessamento,
                Empresa = dadosVendaPerdida.Empresa,
                MotivosPerda = dadosVendaPerdida.MotivosPerda,
                Revenda = dadosVendaPerdida.Revenda,
                Usuario = dadosVendaPerdida.Usuario
            };
            PecConsultaCondicoesNoAtendimentoBalcaoModulo peModulo = new PecConsultaCondicoesNoAtendimentoBalcaoModulo();
            for (int i = 0; i < dadosVendaPerdida.Contato.Count; i++)
            {
                // The top-level Empresa and Revenda set above are replaced before each contact is
                // processed.
                atendimentoPerdido.Empresa = dadosVendaPerdida.Empresas[i];
                atendimentoPerdido.Revenda = dadosVendaPerdida.Revendas[i];
                atendimentoPerdido.Contato = dadosVendaPerdida.Contato[i];
                string motivoNaoExclusao = "Não implementado";
                bool contatoRemovido = false;
                try
                {
                    peModulo.VerificaAtendimentoFinalizado(atendimentoPerdido);
                    peModulo.VerificaItensRomaneio(atendimentoPerdido, servicoAgendado);
                    peModulo.VerificaItensComProvidenciaDeCompra(atendimentoPerdido, servicoAgendado);
                    motivoNaoExclusao = RegistraVendaPerdidaAtendimentoBalcao(atendimentoPerdido);
                    contatoRemovido = true;
                }
                catch (Exception ex)
                {
                    if (ex.GetType() == typeof(BeltaroException))
                    {
                        BeltaroException exp = (BeltaroException)ex;
                        if (exp.GetStatusCode() == CodigoStatusWarning)
                        {
                            motivoNaoExclusao = exp.GetErrorObject().ToString();
                            RegistraObservacaoProblemaParaVendaPerdida(atendimentoPerdido.Empresa, atendimentoPerdido.Revenda, atendimentoPerdido.Contato, motivoNaoExclusao);
                        }
                        else
                        {
                            throw exp;
                        }
                    }
                    else
                    {
                        throw new BeltaroException(ex, "Erro ao registrar venda perdida", BeltaroException.MensagemResumida(ex.Message) + ex.ToString(), new System.Diagnostics.StackTrace(true), 500);
                    }
                }
                StatusContatosPerdidosModel statusContatosPerdidos = new StatusContatosPerdidosModel
                {
                    Contato = atendimentoPerdido.Contato,
                    ContatoRemovido = contatoRemovido,
                    MotivoNaoExclusao = motivoNaoExclusao
                };
                retorno.Add(statusContatosPerdidos);
            }

            return retorno;
        }

        /// <summary>
        /// Replaces OBS_PECAS with the message; the previous text is not kept. A failed update is
        /// ignored, so the status list still reports the contact.
        /// </summary>
        private static void RegistraObservacaoProblemaParaVendaPerdida(int empresa, int revenda, long contato, string mensagemResultado)
        {
            string sqlAtendimento = $"UPDATE OFI_ATENDIMENTO SET OBS_PECAS = :ObsPecas WHERE EMPRESA = {empresa} AND REVENDA = {revenda} AND CONTATO = {contato}";
            try
            {
                Conexao.GetInstance().Execute(sqlAtendimento, new { ObsPecas = mensagemResultado });
            }
            catch { } // Não faz nada caso não consiga atualizar observação no Atendimento
        }

        /// <summary>
        /// Calls the CacIntegraCrmGM integration 18 times. For each metodo from 1 through 9 it
        /// calls once with opcao and fecha false and once with both true, always with motivoGM 2.
        /// Any exception propagates at once, so "Teste ok" is returned only when every call
        /// finished.
        /// </summary>
        public static string TestaIntegracaoCrmGm(int empresa, int revenda, long contato)
        {
            for (int metodo = 1; metodo < 10; metodo++)
            {
                CacIntegraCrmGM.FazIntegracao(new CacFazIntegracaoGM
                {
                    empresa = empresa,
                    revenda = revenda,
                    contato = contato,
                    metodo = metodo,
                    motivoGM = 2,
                    opcao = false,
                    fecha = false,
                    veiculoNovo = false
                });

                CacIntegraCrmGM.FazIntegracao(new CacFazIntegracaoGM
                {
                    empresa = empresa,
                    revenda = revenda,
                    contato = contato,
                    metodo = metodo,
                    motivoGM = 2,
                    opcao = true,
                    fecha = true,
                    veiculoNovo = false
                });
            }

            return "Teste ok";
        }

        /// <summary>
        /// Picks the motive for one line. When RegistroAutomatico is anything other than "S", the
        /// first motive is used for every line. Otherwise a line short of stock gets the first
        /// motive and a fully available line gets the second: quantity 4 with 3 available gives
        /// [0], and quantity 4 with 4 available gives [1]. In that case the list needs two entries.
        /// </summary>
        private static int EscolheMotivoVendaPerdida(List<MotivoVendaPerdidaModel> motivosPerda, double quantidade, double disponivel)
        {
            if (motivosPerda[0].RegistroAutomatico != "S")
            {
                return motivosPerda[0].CodigoMotivo;
            }
            else
            {
                if (disponivel < quantidade)
                {
                    return motivosPerda[0].CodigoMotivo;
                }
                else
                {
                    return motivosPerda[1].CodigoMotivo;
                }
            }
        }

        /// <summary>
        /// A null count becomes 0. CriaAtendimento uses this count to refuse a second insert for
        /// the same contact.
        /// </summary>
        private static int AtendimentosDoContato(int empresa, int revenda, long contato)
        {
            string sqlContatoId = $@"SELECT COUNT(EMPRESA) 
                    FROM OFI_ATENDIMENTO
                    WHERE EMPRESA = {empresa}
                        AND REVENDA = {revenda}
                        AND CONTATO = {contato} ";
            return Conexao.GetInstance().GetScalar<int?>(sqlContatoId, typeof(int)).GetValueOrDefault(0);
        }

        /// <summary>
        /// Creates a new contact from an existing one and returns the new contact's details. For
        /// counter atendimentos, the forma de contato and traffic origin come from PEC_PARAMETRO
        /// when those columns hold an integer; a NULL value or a missing row keeps the original
        /// contact's values. The original contact number is the last argument to NovoContato, and
        /// the new details are read back with DadosContato.
        /// </summary>
        public static CacDetalheContatoModel CriaNovoContato(int empresa, int revenda, long contato, int usuario, bool atendimentoBalcao = true)
        {
            var cacContatoModel = new CacContatoModulo();
            CacDetalheContatoModel dadosContato = cacContatoModel.DadosContato(empresa, revenda, contato);
            if (atendimentoBalcao)
            {
                DataSet dtsParam = Conexao.GetInstance().GetData($@"
                    SELECT FORMA_CONTATO, ORIGEM_TRAFEGO
                    FROM PEC_PARAMETRO
                    WHERE EMPRESA = {empresa}
                    AND REVENDA = {revenda} ");
                if (dtsParam != null && dtsParam.Tables[0].Rows.Count > 0)
                {
                    if (int.TryParse(dtsParam.Tables[0].Rows[0]["FORMA_CONTATO"].ToString(), out int forma))
                        dadosContato.FormaContato = forma;
                    // forma is reused as the out variable for ORIGEM_TRAFEGO.
                    if (int.TryParse(dtsParam.Tables[0].Rows[0]["ORIGEM_TRAFEGO"].ToString(), out forma))
                        dadosContato.OrigemTrafego = forma;
                }
            }

            int contatoId = new CacContatoModulo().NovoContato("A", "ATENDIMENTO BALCAO", dadosContato.AtivoPassivo, "P", dadosContato.Departamento, dadosContato.TipoContato, dadosContato.SubtipoContato, usuario, usuario, dadosContato.Cliente, dadosContato.FormaContato, dadosContato.OrigemTrafego, empresa, revenda, contato);
            return cacContatoModel.DadosContato(empresa, revenda, contatoId);
        }

        /// <summary>
        /// Commits stock for every item of an atendimento and returns the items that need a
        /// purchase providence. The checks run first, in this order: the atendimento is not
        /// cancelled, the transaction type's NotaOrdem flag is not 'S', it was not already sent to
        /// the cashier, and the dual-taxation item check passes when more than one taxation is
        /// used. AlocaItensProvidencia is called with indice 0, so items are committed but their
        /// situation and quantity are not rewritten.
        /// </summary>
        public List<ProvidenciaItemAtendimentoModel> ComprometerItem(DadosIdentificacaoAtendimentoModel dados)
        {
            selPecaPai.VerificaSeAtendimentoFoiCancelado(dados.Empresa,dados.Revenda,dados.Contato, true);
            var atendimentoModulo = new AtendimentoBalcaoModulo();
            var tipoTransacao = AtendimentoBalcaoModulo.GetTipoTransacaoEValorizacao(dados.Empresa, dados.Revenda, dados.Contato).TipoTransacao;
            char? notaOrdem = AtendimentoBalcaoModulo.BuscaDadosTransacao(tipoTransacao).NotaOrdem;
            if (notaOrdem == 'S')
            {
                throw new BeltaroException("Nota Ordem já foi emitida.",
                    "", null, CodigoStatusWarning);
            }

            selPecaPai.VerificaAtendimentoJaEnviadoAoCaixa(dados.Empresa, dados.Revenda, dados.Contato, false);

            if (pecParametroDMSModulo.UsaMaisDeUmaTributacao(dados.Empresa, dados.Revenda))
            {
                new PecPecaDuasTributacoesModulo(beltaroPromoMotorAlteraOpcaoModulo).ValidaItensAtendimentoBiTributacao(dados.Empresa, dados.Revenda, dados.Contato);
            }


            DadosItensParaProvidenciaCompra dadosItensParaProvidenciaCompra = AlocaItensProvidencia(dados.Empresa,
                dados.Revenda, dados.Contato, 0, dados.Usuario, dados.CodigoOrigem);

            return dadosItensParaProvidenciaCompra.ListaItensParaProvidenciaCompra;
        }

        /// <summary>
        /// For each atendimento item, commits what stock allows and lists what is missing. The
        /// quantity to allocate is Quantidade minus QtdeComprometida. Example: Quantidade 5 with 2
        /// committed and 4 available commits 3 more, leaving QtdeComprometida 5. With only 1
        /// available, the item is listed with QuantidadeRequerida 3 and QuantidadeDisponivel 1.
        /// Only indice 0 or 1 allocates. With indice above 0, short items then get Situacao 'P',
        /// and the others get Quantidade set to the committed amount.
        /// </summary>
        public DadosItensParaProvidenciaCompra AlocaItensProvidencia(int empresa, int revenda, long contato,
            int indice, int usuario, int codigoOrigem, int cliente = 0)
        {
            List<string> itens = new List<string>();
            bool comparaItensNaPesquisa = false;
            int indiceProvidencia = 0;
            decimal qtdePecaPendente = 0;
            decimal quantidadePecaASerAlocada;
            double valorTotalBaseIPI = 0;
            bool siglaRevenda4 = GerRevendaModulo.UsaQuatroCasasDecimais(empresa, revenda);
            string tipoMarca = GerRevendaModulo.BuscaGerRevenda(empresa, revenda, "TIPO_MARCA");
            DadosItensParaProvidenciaCompra dadosItensParaProvidenciaCompra = new DadosItensParaProvidenciaCompra();
            List<PecPecaBalcaoModel> itensDoAtendimento = AtendimentoBalcaoModulo.GetPecasSelecionadas(empresa, revenda, contato);
            List<ProvidenciaItemAtendimentoModel> itensParaProvidenciaCompra = new List<ProvidenciaItemAtendimentoModel>();
            bool possuiBiTributacao = pecParametroDMSModulo.UsaMaisDeUmaTributacao(empresa, revenda);
            foreach (PecPecaBalcaoModel itemModel in itensDoAtendimento)
            {
                ProvidenciaItemAtendimentoModel providenciaItemAtendimentoModel = new ProvidenciaItemAtendimentoModel();

                // The throw happens inside the loop, so items processed earlier in the same run
                // keep their commitment.
                if (itemModel.ItemCoringa == "S")
                    throw new BeltaroException($@"O item [{itemModel.ItemEstoquePub}] é um Item Coringa e não pode ser comprometido, exclua o item do atendimento e realize corretamente seu cadastro em [Peças > Cadastro Simplificado]", "", null, CodigoStatusWarning);

                indiceProvidencia++;
                providenciaItemAtendimentoModel.Ordem = itemModel.Ordem;
                // When the committed quantity is empty, qtdePecaPendente is 0 for this item.
                qtdePecaPendente = 0;
                if (!string.IsNullOrEmpty(itemModel.QtdeComprometida.ToString()))
                {
                    qtdePecaPendente = Convert.ToDecimal(itemModel.QtdeComprometida);
                }

                // A result of 0 or less means the item is already fully committed; the else branch
                // below then only sets AtendimentoPossuiItemComEstoque.
                quantidadePecaASerAlocada = itemModel.Quantidade - qtdePecaPendente;
                if (quantidadePecaASerAlocada > 0)
                {
                    if (indice == 0 || indice == 1)
                    {
                        decimal qtdePecaAlocada;
                        string subTipoTransacao = SelPecaPaiSelectionModulo.SubTipoTransacao(itemModel.TipoTransacao);
                        bool subtipoTransacao = subTipoTransacao == "P" || subTipoTransacao == "R";
                        if (subtipoTransacao)
                        {
                            // MovimentaItem is called with quantity 0, and its result is taken as
                            // the quantity available. Subtypes "P" and "R" are checked against
                            // PERTENCE_TERCEIROS, and the others against BALCAO.
                            qtdePecaAlocada = Convert.ToDecimal(new PecItemRevendaModulo().MovimentaItem(empresa, revenda, itemModel.ItemEstoque, "DISPONIVEL", "PERTENCE_TERCEIROS", 0, null));
                        }
                        else
                        {
                            qtdePecaAlocada = Convert.ToDecimal(new PecItemRevendaModulo().MovimentaItem(empresa, revenda, itemModel.ItemEstoque, "DISPONIVEL", "BALCAO", 0, null));
                        }

                        if (qtdePecaAlocada > 0)
                        {
                            dadosItensParaProvidenciaCompra.AtendimentoPossuiItemComEstoque = true;
                        }

                        // Verifica se é alocação (VEP) ou ajuste de quantidade no atendimento
                        // Se tiver situação 'P' = Permuta e a peça já foi alocada no atendimento, não deve ser adicionado na tela de Providências.
                        if (qtdePecaAlocada < quantidadePecaASerAlocada && !(itemModel.Situacao == 'P' && quantidadePecaASerAlocada == qtdePecaPendente) && !possuiBiTributacao
                            || possuiBiTributacao && !(itemModel.NumeroNotaFiscalEntrada > 0))
                        {
                            string sql;
                            sql =
                                $@" select CONTATO
                                        from OFI_PECA_PENDENTE
                                        where EMPRESA = {empresa}
                                        and REVENDA   = {revenda}
                                        and CONTATO   = {contato}
                                        and ITEM_ESTOQUE = {itemModel.ItemEstoque}
                                        and NRO_LANCAMENTO = {itemModel.Ordem}
                                        and NRO_OS is null
                                        and NRO_SOLICITACAO is null";
                            // A pending row for the same item and ORDEM, with no OS and no
                            // solicitation, means a providence already exists. The item is then
                            // flagged instead of being listed again.
                            if (Conexao.GetInstance().GetScalar<int>(sql) > 0)
                            {
                                dadosItensParaProvidenciaCompra.PossuiItemComProvidencia = true;
                            }
                            else
                            {
                                sql = $"SELECT CLIENTE FROM CAC_CONTATO WHERE EMPRESA = {itemModel.Empresa} AND REVENDA = {itemModel.Revenda} AND CONTATO = {contato}";
                                // A client passed in as an argument overrides the contact's client
                                // from CAC_CONTATO.
                                int codigoCliente = cliente == 0 ? Conexao.GetInstance().GetScalar<int>(sql) : cliente;
                                sql = $"SELECT NOME FROM FAT_CLIENTE WHERE CLIENTE = {codigoCliente}";
                                string nomeCliente = Conexao.GetInstance().GetScalar<string>(sql);

                                providenciaItemAtendimentoModel.CodigoCliente = codigoCliente;
                                providenciaItemAtendimentoModel.NomeCliente = nomeCliente;
                                providenciaItemAtendimentoModel.ItemEstoquePubPaf = itemModel.ItemEstoquePubPaf;
                                providenciaItemAtendimentoModel.ItemEstoquePub = itemModel.ItemEstoquePub;
                                providenciaItemAtendimentoModel.ItemEstoque = itemModel.ItemEstoque;
                                providenciaItemAtendimentoModel.QuantidadeRequerida = quantidadePecaASerAlocada;
                                providenciaItemAtendimentoModel.DescricaoItemEstoque = itemModel.DesItemEstoque;
                                providenciaItemAtendimentoModel.QuantidadeDisponivel = qtdePecaAlocada;
                                // AcaoDeVenda is true only when more than one unit is missing.
                                providenciaItemAtendimentoModel.AcaoDeVenda = quantidadePecaASerAlocada > 1 ? true : false;
                                providenciaItemAtendimentoModel.Contato = contato;
                                providenciaItemAtendimentoModel.ExcluirItemDaRelacao = 0;
                                providenciaItemAtendimentoModel.Empresa = itemModel.Empresa;
                                providenciaItemAtendimentoModel.Revenda = itemModel.Revenda;
                                providenciaItemAtendimentoModel.GerarProvidencia = 0;
                                providenciaItemAtendimentoModel.OrigemSolicitacao = indice;
                                providenciaItemAtendimentoModel.Usuario = usuario;
                                providenciaItemAtendimentoModel.AtendimentoPossuiItemComEstoque = false;
                                providenciaItemAtendimentoModel.CodigoOrigem = codigoOrigem;

                                itensParaProvidenciaCompra.Add(providenciaItemAtendimentoModel);

                                // AlteraValorEBaseIPI receives valorTotalBaseIPI by ref, so it can
                                // accumulate across the listed items. The returned value is
                                // written into ValIpi on the in-memory model.
                                decimal? valorRevenda = new AtendimentoBalcaoModulo(DbContext).AlteraValorEBaseIPI(itemModel, tipoMarca, siglaRevenda4, ref valorTotalBaseIPI);
                                itemModel.ValIpi = valorRevenda.Value;
                            }
                        }

                        // Insere somente se tiver estoque para este item
                        if ((qtdePecaAlocada >= quantidadePecaASerAlocada && !possuiBiTributacao) ||
                            (possuiBiTributacao && (qtdePecaAlocada >= quantidadePecaASerAlocada) && itemModel.NumeroNotaFiscalEntrada > 0))
                        {
                            // Subtype "P" skips the stock movement but is still marked as
                            // committed. Subtype "R" is moved, even though it was checked against
                            // PERTENCE_TERCEIROS above.
                            if (SelPecaPaiSelectionModulo.SubTipoTransacao(itemModel.TipoTransacao) != "P")
                            {
                                new PecItemRevendaModulo().MovimentaItem(empresa, revenda, itemModel.ItemEstoque, "NEGOCIACAO", "BALCAO",
                                Convert.ToDouble(quantidadePecaASerAlocada), null);
                            }
                            itemModel.Comprometido = 'S';
                            // Example: 2 already committed plus 3 allocated gives 5.
                            itemModel.QtdeComprometida = qtdePecaPendente + quantidadePecaASerAlocada;
                            string sql = $@"UPDATE PEC_PECA_BALCAO set COMPROMETIDO = :Comprometido, QTDE_COMPROMETIDA = :QtdeComprometida 
                                            where EMPRESA = :Empresa and REVENDA = :Revenda and ITEM_ESTOQUE = :ItemEstoque and ATENDE_BALCAO = {contato}";

                            // The same ORDEM filter is used in each update so that a NULL ORDEM
                            // still matches its row; "= NULL" would match nothing in SQL.
                            if (itemModel.Ordem != null)
                                sql += $@" and ORDEM = {itemModel.Ordem.Value} ";
                            else
                                sql += $@" and ORDEM IS NULL ";

                            Conexao.GetInstance().Execute<PecPecaBalcaoModel>(sql, itemModel);
                            if (possuiBiTributacao)
                            {
                                // The full line Quantidade is passed, not only the newly allocated
                                // part.
                                pecPecaDuasTributacoesModulo.ComprometeItemPecPecaDuasTributacoes(itemModel.EmpresaNotaFiscalEntrada, itemModel.RevendaNotaFiscalEntrada, itemModel.NumeroNotaFiscalEntrada,
                                    itemModel.SerieNotaFiscalEntrada, itemModel.TipoTransacaoNotaFiscalEntrada, itemModel.ContadorNotaFiscalEntrada, itemModel.OrdemItemNf, itemModel.ItemEstoque, itemModel.Quantidade, true);
                            }
                            comparaItensNaPesquisa = true;
                        }

                        // Runs only for indice above 0. Example: Quantidade 5 with 3 committed
                        // gives Situacao 'P'. With 5 committed, Quantidade is rewritten to 5,
                        // which leaves it unchanged.
                        if (indice > 0)
                        {
                            if (itemModel.QtdeComprometida != itemModel.Quantidade && itemModel.QtdeComprometida != 0)
                            {
                                indiceProvidencia++;
                            }

                            if (Convert.ToDecimal(itemModel.QtdeComprometida) < itemModel.Quantidade)
                            {
                                itens.Add($"{itemModel.ItemEstoque} | {itemModel.Ordem}");
                                itemModel.Situacao = 'P';
                                string sql = $@"UPDATE PEC_PECA_BALCAO set SITUACAO = :Situacao 
                                            where EMPRESA = :Empresa and REVENDA = :Revenda and ITEM_ESTOQUE = :ItemEstoque and ATENDE_BALCAO = {contato}";
                                if (itemModel.Ordem != null)
                                    sql += $@" and ORDEM = {itemModel.Ordem.Value} ";
                                else
                                    sql += $@" and ORDEM IS NULL ";

                                Conexao.GetInstance().Execute<PecPecaBalcaoModel>(sql, itemModel);
                            }
                            else
                            {
                                itemModel.Quantidade = Convert.ToDecimal(itemModel.QtdeComprometida);
                                string sql = $@"UPDATE PEC_PECA_BALCAO set QUANTIDADE = :Quantidade
                                            where EMPRESA = :Empresa and REVENDA = :Revenda and ITEM_ESTOQUE = :ItemEstoque and ATENDE_BALCAO = {contato}";
                                if (itemModel.Ordem != null)
                                    sql += $@" and ORDEM = {itemModel.Ordem.Value} ";
                                else
                                    sql += $@" and ORDEM IS NULL ";

                                Conexao.GetInstance().Execute<PecPecaBalcaoModel>(sql, itemModel);
                            }
                        }
                    }

                    // Verifica se algum item foi alocado
                    if (comparaItensNaPesquisa && indice == 0)
                    {
                        dadosItensParaProvidenciaCompra.Mensagem = string.Format("Itens Alocados!");
                    }
                }
                else
                {
                    // An item with nothing left to allocate counts as the atendimento having
                    // stock.
                    dadosItensParaProvidenciaCompra.AtendimentoPossuiItemComEstoque = true;
                }
            }

            // Listed items were added with the flag false. If any item had stock or was already
            // committed, every listed item is set to true here.
            if (dadosItensParaProvidenciaCompra.AtendimentoPossuiItemComEstoque)
            {
                foreach (ProvidenciaItemAtendimentoModel providenciaItemAtendimentoModel in itensParaProvidenciaCompra)
                {
                    providenciaItemAtendimentoModel.AtendimentoPossuiItemComEstoque = true;
                }
            }

            dadosItensParaProvidenciaCompra.ListaItensParaProvidenciaCompra = itensParaProvidenciaCompra;
            return dadosItensParaProvidenciaCompra;
        }

        /// <summary>
        /// Lists the open atendimentos (SITUACAO 0 or 1) of a billing client, newest scheduling
        /// date first. The origin code is turned into a label, and unknown codes are shown as
        /// stored. With somenteAtendimentosPeca false, every origin is included.
        /// </summary>
        public List<AtendimentosPecasModel> ObterAtendimentos(DadosCriaAtendimentoModel model, bool somenteAtendimentosPeca = true)
        {
            string sqlListaPecasPendentesNasReservas = $@"select OFA.DTA_AGENDAMENTO as DtaAgendamento, 
                                                 OFA.CONTATO as Contato, 
                                                 USU.NOME as Nome, 
                                                 USU.LOGIN as Login, 
                                                 CASE OFA.ORIGEM
                                                   WHEN 'L' THEN 'Locação de Veículos'
                                                   WHEN 'O' THEN 'Oficina'
                                                   WHEN 'P' THEN 'Peças'
                                                   WHEN 'V' THEN 'Veículos'
                                                   ELSE OFA.ORIGEM
                                                 END as Origem
                                            from OFI_ATENDIMENTO OFA, GER_USUARIO USU
                                            where OFA.USUARIO = USU.USUARIO 
                                              and OFA.EMPRESA = {model.Empresa} 
                                              and OFA.REVENDA = {model.Revenda} 
                                              and OFA.CLIENTE_FATURAMENTO = {model.Cliente} 
                                            {(somenteAtendimentosPeca ? "and OFA.ORIGEM = 'P'" : "")} 
                                              and OFA.SITUACAO in (0,1) 
                                         Order By OFA.DTA_AGENDAMENTO Desc";
            return Conexao.GetInstance().ObterLista<AtendimentosPecasModel>(sqlListaPecasPendentesNasReservas);
        }

        /// <summary>
        /// Validates the user as a seller and checks the client's LGPD release before listing. The
        /// origin then decides the path. OrigemUber lists atendimentos of every origin with no
        /// further checks. Origins allowed by ValidaFluxoAbrirAtendimentos run the seller block
        /// checks and list only parts atendimentos, with warning texts. Any other origin gets a
        /// warning. Only the seller's existence is checked here, not whether the seller is active.
        /// </summary>
        public AtendimentosDoClienteModel ObterAtendimentosEValidaUltimaAtualizacaoCliente(DadosCriaAtendimentoModel model)
        {
            string sqlUsuario = $@"SELECT ATIVO as Ativo, VENDEDOR as Vendedor, NOME as Nome
                                         FROM FAT_VENDEDOR
                                         WHERE EMPRESA = {model.Empresa}
                                         AND REVENDA = {model.Revenda}
                                         AND USUARIO = {model.Usuario}";
            var usuario = Conexao.GetInstance()
            .Obter<DadosVendedorModel>(sqlUsuario);
            if (usuario == null)
            {
                throw new BeltaroException($@"[Erro 2031] Usuário [{model.Usuario}] não está cadastrado como Vendedor na empresa [{model.Empresa}] e revenda [{model.Revenda}]. O cadastro deve ser feito em Faturamento > Cadastros > Vendedores > Cadastro Vendedores.",
                    "", null, CodigoStatusWarning);
            }
            fatClienteModulo.VerificaClienteLGPD(model.Empresa, model.Revenda, model.Cliente, "LIBERA_ATENDBALCAO");
            if (SelPecaPaiOrigemModulo.TestaOrigem(model).OrigemUber())
            {
                return new AtendimentosDoClienteModel { ListaAtendimentos = ObterAtendimentos(model, false) };
            }
            else if (new SelPecaPaiOrigemModulo().ValidaFluxoAbrirAtendimentos(model.CodigoOrigem))
            {
                // The block checks use the current time, not a processing date from the request.
                DateTime dataProcessamento = DateTime.Now;
                var vendedorModulo = new GerVendedorAtendimento();
                vendedorModulo.VerificaSeVendedorTemBloqueioParaAtendimento(model, dataProcessamento, true);
                vendedorModulo.VerificaSeVendedorTemBloqueioParaAtendimentoDoCliente(model, model.Cliente, dataProcessamento, true);

                AtendimentosDoClienteModel retorno = new AtendimentosDoClienteModel();
                retorno.ListaAtendimentos = ObterAtendimentos(model);
                int dataUltimaAtt = VerificaDataUltimaAtualizacaoCliente(model);                
                // The message is set only when VerificaDataUltimaAtualizacaoCliente returns a
                // positive number of days.
                if (dataUltimaAtt > 0)
                {
                    retorno.Mensagem = $"Cliente com dados desatualizados a mais de [{dataUltimaAtt}] dias";
                }

                string sqlBloqueioDesconto = $@"SELECT BLOQUEADO_PARA_DESCONTO
                           FROM FAT_CLIENTE
                          WHERE CLIENTE = {model.Cliente}";
                if (Conexao.GetInstance().GetScalar<char?>(sqlBloqueioDesconto, typeof(char)) == 'S')
                {
                    // The text is appended with a leading line break. When the client data is
                    // current, Mensagem is still null at this point, so the message starts with
                    // "\r\n".
                    retorno.Mensagem += "\r\nCliente Bloqueado para Desconto em: \r\nFaturamento > Manutenção de Clientes > Cadastro de Clientes, aba Crédito.";
                }

                return retorno;

            }
            else
            {
                throw new BeltaroException("Este menu não permite listar atendimentos em aberto. Somente em Carteira Clientes[VEP], menu Atendimento[VEP] ou Recepção de peças",
                    "", null, CodigoStatusWarning);
            }
            
        }

        /// <summary>
        /// Requests approvals for each function code. Confirmation exceptions are collected and the
        /// loop continues. Any other exception stops at once, including the "Função não esperada"
        /// warning for an unknown code. If any confirmations were collected, one BeltaroException
        /// with CodigoStatusConfirmationRequired carries all their dialogs; otherwise the success
        /// text is returned.
        /// </summary>
        public string SolicitaAutorizacoesFuncoes(List<SolicitaAutorizacaoModel> models, int? cliente = null)
        {
            List<BeltaroDialogConfirmationException> listaExceptions = new List<BeltaroDialogConfirmationException>();
            foreach (var model in models)
            {
                try
                {
                    // The cast does not check the value, so an unknown code fails only at the
                    // default case below.
                    ObservacaoIdaFuncoesEnum enumObservacaoIDa = (ObservacaoIdaFuncoesEnum)model.Funcao;
                    // A null approval code is sent as -1.
                    model.CodigoAprovacao = (model.CodigoAprovacao == null) ? -1 : model.CodigoAprovacao;
                    switch (model.Funcao)
                    {
                        case 687: //pendência de cliente
                            {
                                // Only this case formats the description with the cliente
                                // argument, which is null when not given.
                                GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(model.Empresa, model.Revenda,
                                    model.Contato, model.Usuario, model.Funcao, null, true,
                                    model.UsuarioAprovador, model.CodigoAprovacao, 'P', null, null,
                                    null, null,
                                    string.Format(enumObservacaoIDa.ObterDescricao(), cliente));
                                break;
                            }
                        case 257: //item manutenção preço de venda
                            {
                                GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(model.Empresa, model.Revenda,
                                    model.Contato, model.Usuario, model.Funcao, null, true,
                                    model.UsuarioAprovador, model.CodigoAprovacao, 'P', null, null,
                                    null, null,
                                    enumObservacaoIDa.ObterDescricao());
                                break;
                            }
                        case 38: //desconto item
                            {
                                // Cases 38 and 61 send ValorTotal as both value arguments, while
                                // 687 and 257 send nulls.
                                GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(model.Empresa, model.Revenda,
                                    model.Contato, model.Usuario, model.Funcao, null, true,
                                    model.UsuarioAprovador, model.CodigoAprovacao, 'P', null, null,
                                    model.ValorTotal, model.ValorTotal,
                                    enumObservacaoIDa.ObterDescricao());
                                break;
                            }

                        case 61: //desconto atendimento
                            {
                                GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(model.Empresa, model.Revenda,
                                    model.Contato, model.Usuario, model.Funcao, null, true,
                                    model.UsuarioAprovador, model.CodigoAprovacao, 'P', null, null,
                                    model.ValorTotal, model.ValorTotal,
                                    enumObservacaoIDa.ObterDescricao());
                                break;
                            }
                        default:
                            {
                                throw new BeltaroException("Função não esperada", "", null, CodigoStatusWarning);
                            }
                    }
                }
                catch (BeltaroDialogConfirmationException ex)
                {
                    // The exception's message is copied into the dialog text before the dialog is
                    // collected.
                    ex.DialogConfirmation.TextoDeConfirmacao = ex.Message;
                    listaExceptions.Add(ex);
                    continue;
                }
            }

            if (listaExceptions.Count > 0)
            {
                throw new BeltaroException(
                    "Operação necessita de confirmação",
                    null,
                    CodigoStatusConfirmationRequired, "", listaExceptions.Select(x => x.DialogConfirmation).ToList());

            }
            return "Solicitação enviada! Aguarde a aprovação do usuário escolhido.";
        }

        /// <summary>
        /// Returns the notification days when the client data is stale, and 0 otherwise. Data is
        /// stale when DTA_ULTIMA_ALTERACAO is missing, or when that date plus DIAS_NOTIFICACAO
        /// falls before today. Example: 180 days configured and a last change 200 days ago return
        /// 180; a change 100 days ago returns 0. A missing FAT_PARAMETRO row gives 0, and with
        /// DIAS_NOTIFICACAO null a stale date also returns 0.
        /// </summary>
        private int VerificaDataUltimaAtualizacaoCliente(DadosCriaAtendimentoModel model)
        {
            string sqlDiasNotificacao = $@"select DIAS_NOTIFICACAO DiasNotificacao, (select DTA_ULTIMA_ALTERACAO from FAT_CLIENTE where CLIENTE= {model.Cliente} ) DataUltimaAlteracao
                        from FAT_PARAMETRO where EMPRESA= {model.Empresa} and REVENDA = {model.Revenda}";
            var dadosUltimaAlteracaoClienteModel = Conexao.GetInstance().Obter<DadosUltimaAlteracaoClienteModel>(sqlDiasNotificacao);
            if (dadosUltimaAlteracaoClienteModel != null)
            {
                if (dadosUltimaAlteracaoClienteModel.DataUltimaAlteracao != null)
                {
                    var diaslimite = dadosUltimaAlteracaoClienteModel.DataUltimaAlteracao.Value.AddDays(dadosUltimaAlteracaoClienteModel.DiasNotificacao ?? 0).Date;
                    if (diaslimite < DateTime.Now.Date)
                    {
                        return dadosUltimaAlteracaoClienteModel.DiasNotificacao ?? 0;
                    }
                }
                else
                {
                    return dadosUltimaAlteracaoClienteModel.DiasNotificacao ?? 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// Turns a price simulation into a real atendimento. The checks run first: seller block,
        /// origin allows simulation, selection exists and is editable, client parameters exist, and
        /// client block. Differences in category (compared only when ICMS retido is calculated) or
        /// in UF produce a yes/no dialog unless confirmaClienteDivergente is set. Then a contact is
        /// created, the simulation items are listed, the contact number is written to the
        /// simulation, each item is recorded in the atendimento, and the selection is closed.
        /// Returns the new contact number.
        /// </summary>
        public long InsereAtendimentoParaSimulacao(SelPecaPaiSelectionModulo modulo, SelPecaPaiNovoAtendimentoModel dadosOperacao, int numeroDeOrdem, bool confirmaClienteDivergente, DateTime dataProcessamento)
        {
            var vendedorModulo = new GerVendedorAtendimento();
            vendedorModulo.VerificaSeVendedorTemBloqueioParaAtendimento(dadosOperacao, dataProcessamento, false);
            SelPecaPaiOrigemModulo.TestaOrigem(dadosOperacao).VerificaSePermiteSimulacaoDeItens();
            modulo.VerificaQueSelecaoJaFoiCriadaEQueUsuarioPodeEditar(dadosOperacao, numeroDeOrdem);

            long clienteId = dadosOperacao.Cliente;
            ParametrosClienteParaCodigoTributacaoModel parametroCliente = GerRetornaCodigoFiscalDeOperacao.GetParametrosCliente(clienteId);
            if (parametroCliente == null)
            {
                throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.\r\n" +
                    "MelveLin ainda não possui a funcionalidade de cadastro simplificado de clientes.", "", null, CodigoStatusWarning);
            }

            vendedorModulo.VerificaSeVendedorTemBloqueioParaAtendimentoDoCliente(dadosOperacao, dadosOperacao.Cliente, dataProcessamento, false);

            string mensagem = "";
            if (dadosOperacao.ParametrosSimulacao.CalculaIcmsRetido.GetValueOrDefault(false))
            {
                // Example: with CalculaIcmsRetido true, a simulation category that differs from
                // the client's adds the first text. With it false or null, the category is not
                // compared.
                if (parametroCliente.CategoriaCliente != dadosOperacao.ParametrosSimulacao.CategoriaCliente)
                {
                    mensagem = "A categoria do cliente usada na simulação é diferente da categoria do cliente escolhido, podendo afetar a rentabilidade da simulação.\r\n";
                }
            }
            if (parametroCliente.EnderecoEntrega != dadosOperacao.ParametrosSimulacao.Uf)
            {
                mensagem += "UF da Simulação é diferente da UF do Cliente.\r\nRentabilidade será alterada.";
            }

            if (!string.IsNullOrEmpty(mensagem) && !confirmaClienteDivergente)
            {
                mensagem += "\r\nConfirma a criação do atendimento para o Cliente escolhido?";
                var dialogoConfirmacao = ConfiguracoesComunsDeDialogo.PerguntaSimNao(mensagem);
                throw new BeltaroException("Operação necessita de confirmação", "", null, CodigoStatusConfirmationRequired, "", dialogoConfirmacao);
            }

            // The contact and atendimento are created before the items are copied, so a later
            // failure leaves the contact in place.
            int contato = CriaContato(dadosOperacao);

            // The items are listed before AtualizaContatoNaSimulacao writes the contact number.
            List<PecListItens> itensDaSimulacao = modulo.ListaItensDaSimulacao(dadosOperacao, numeroDeOrdem);
            if (!modulo.AtualizaContatoNaSimulacao(dadosOperacao, numeroDeOrdem, contato))
            {
                throw new BeltaroException($"Falha ao registrar número do contato ({contato}) nos itens da simulação", "", null, CodigoStatusWarning);
            }
            // Changes the origin on the caller's object, so later code that uses dadosOperacao
            // sees 32.
            dadosOperacao.CodigoOrigem = 32;

            AtendimentoBalcaoModulo atendimentoBalcaoModulo = new AtendimentoBalcaoModulo(beltaroPromoMotorAlteraOpcaoModulo);
            foreach (PecListItens item in itensDaSimulacao)
            {
                // Each item is selected under the simulation's ordem and written through
                // GravarItem, using the promotion module held by this instance.
                SelPecaPaiInsereNaSelecaoModel paramInsereNaSelecao = modulo.SelecionaItem(numeroDeOrdem, item.Item, dadosOperacao?.Usuario);
                atendimentoBalcaoModulo.GravarItem(paramInsereNaSelecao, true, true, null);
            }

            modulo.EncerraSelecao(dadosOperacao, numeroDeOrdem);
            return contato;
        }

        /// <summary>
        /// Opens a CRM contact and the counter atendimento itself. The seller and the parameters
        /// are validated first. The department comes from the parts parameter for 'V', or else from
        /// the seller record, and a department of 0 stops with error 2031. With TeleVendas, the
        /// contact type, subtype and forma are read from item.DadosContato with .Value, while the
        /// traffic origin still comes from the parameters. Then a providence, the atendimento row
        /// and a log event are written.
        /// </summary>
        public int CriaContato(DadosCriaAtendimentoModel item, bool TeleVendas = false)
        {
            string sql = @"SELECT DEPARTAMENTO
                                                    FROM FAT_VENDEDOR
                                                    WHERE EMPRESA = :Empresa
                                                    AND REVENDA = :Revenda
                                                    AND USUARIO = :Usuario";

            var parametrosContato = VerificaSePodeCriarAtendimento(item.Empresa, item.Revenda, item.Usuario);

            int? codigoDepartamento = PecParametroModulo.GetParametroDepartamento(item.Empresa, item.Revenda, 'V');
            // The ?? runs the FAT_VENDEDOR query only when the parameter is null. Example: a
            // parameter of 12 gives 12. A null parameter with DEPARTAMENTO 7 gives 7, and a null
            // parameter with 0 throws below.
            int departamento = codigoDepartamento ?? DbContext.ExecuteScalar<int>(sql, parameters: new { item.Empresa, item.Revenda, item.Usuario });
            if (departamento == 0)
            {
                // Não achou Usuário no Departamento de Vendas | Mostra mensagem de erro
                throw new BeltaroException($@"[Erro 2031] Usuário [{item.Usuario}] não está cadastrado como Vendedor na empresa [{item.Empresa}] e revenda [{item.Revenda}]. O cadastro deve ser feito em Faturamento > Cadastros > Vendedores > Cadastro Vendedores.",
                    "", null, CodigoStatusWarning);
            }

            // A transaction type given in the request takes precedence over the default from the
            // parts parameters.
            string tipoTransacao = item.TipoTransacao ?? PecParametroModulo.ObterTipoTransacaoPadrao(item.Empresa, item.Revenda);
            var cacContatoModel = new CacContatoModulo();
            int contatoId = cacContatoModel.NovoContato("A", "ATENDIMENTO BALCAO", "P", "P", departamento,
                !TeleVendas ? parametrosContato.TipoContato.GetValueOrDefault(0) : item.DadosContato.TipoContato.Value,
                !TeleVendas ? parametrosContato.SubtipoContato.GetValueOrDefault(0) : item.DadosContato.SubTipoContato.Value,
                item.Usuario, item.Usuario, item.Cliente, !TeleVendas ? parametrosContato.FormaContato.GetValueOrDefault(0) : item.DadosContato.FormaContato.Value,
                parametrosContato.OrigemTrafego.GetValueOrDefault(0), item.Empresa, item.Revenda, tipoTransacao: tipoTransacao);
            CacProvidenciaModulo cacProvidenciaModel = new CacProvidenciaModulo();
            // The forma de contato fills two consecutive arguments of the providence.
            cacProvidenciaModel.NovaProvidencia(item.Empresa, item.Revenda, contatoId, item.Usuario, item.Usuario, !TeleVendas ? parametrosContato.FormaContato.GetValueOrDefault(0) : item.DadosContato.FormaContato.Value, !TeleVendas ? parametrosContato.FormaContato.GetValueOrDefault(0) : item.DadosContato.FormaContato.Value, "Providência Automática: Iniciado Atendimento Balcão.", null, -1, "", "S", "N", "P", "N", "");

            AtendimentoBalcaoModulo.CriaAtendimento(item.Empresa, item.Revenda, contatoId, item.Usuario, item.Cliente);
            // The log entry records the new contact number under the key "Contato".
            SisLogSingleton.GravaEvento(item.Empresa, item.Revenda, "NovoContatoAtendimentoBalcao", new Dictionary<string, string>() { { "Contato", contatoId.ToString() } });
            return contatoId;
        }

        

        /// <summary>
        /// Checks that a user may open an atendimento and returns the new-contact parameters. The
        /// user must be a seller in the empresa and revenda and must be active; a null ATIVO counts
        /// as inactive. A default minimum-price formula must also exist. When parameters are found,
        /// the transaction type, contact type, subtype, traffic origin and forma must all be set.
        /// When none are found, those checks are skipped and null is returned.
        /// </summary>
        public PecParametrosNovoContato VerificaSePodeCriarAtendimento(int empresa, int revenda, int usuario)
        {
            string sqlUsuario = $@"SELECT ATIVO as Ativo, VENDEDOR as Vendedor, NOME as Nome
                                         FROM FAT_VENDEDOR
                                         WHERE EMPRESA = {empresa}
                                         AND REVENDA = {revenda}
                                         AND USUARIO = {usuario}";
            var usuariomodel = Conexao.GetInstance()
            .Obter<DadosVendedorModel>(sqlUsuario);
            if (usuariomodel == null)
            {
                throw new BeltaroException($@"[Erro 2031] Usuário [{usuario}] não está cadastrado como Vendedor na empresa [{empresa}] e revenda [{revenda}]. O cadastro deve ser feito em Faturamento > Cadastros > Vendedores > Cadastro Vendedores.",
                    "", null, CodigoStatusWarning);
            }

            if (usuariomodel.Ativo.GetValueOrDefault('N') == 'N')
            {
                throw new BeltaroException($"Vendedor [{usuariomodel.Vendedor}] - [{usuariomodel.Nome}] está inativo.\r\nVendas não podem ser realizadas por vendedor inativo!",
                    "", null, CodigoStatusWarning);
            }

            var precoMinimoModulo = new PecPrecoMinimoModulo();
            var pecPrecoMinimo = precoMinimoModulo.GetPecPrecoMinimo(empresa,
                revenda);
            if (pecPrecoMinimo == null)
            {
                throw new BeltaroException("Não foi encontrado nenhuma fórmula de preços com preço mínimo padrão.\r\nAcesse o menu [Peças - Cadastros - Fórmula de Preços] e marque a opção [Preço Mínimo Padrão].",
                    "", null, CodigoStatusWarning);
            }

            // Faz a leitura do parametro

            var pecParametroModulo = new PecParametroModulo();
            var parametrosContato = pecParametroModulo.GetParametrosNovoContato(empresa, revenda);
            if (parametrosContato != null)
            {
                if (string.IsNullOrEmpty(parametrosContato.TipoTransacao))
                {
                    throw new BeltaroException("[Erro 2040] Necessário definir Tipo de Transação padrão em Parâmetros de Peças.", "", null, CodigoStatusWarning);
                }

                if (parametrosContato.TipoContato == null)
                {
                    throw new BeltaroException("[Erro 2059] Necessário definir Tipo de Contato padrão em Parâmetros de Peças.", "", null, CodigoStatusWarning);
                }

                if (parametrosContato.SubtipoContato == null)
                {
                    throw new BeltaroException("[Erro 2060] Necessário definir Sub-Tipo de Contato padrão em Parâmetros de Peças.", "", null, CodigoStatusWarning);
                }

                if (parametrosContato.OrigemTrafego == null)
                {
                    throw new BeltaroException("[Erro 2061] Necessário definir Origem do Tráfego padrão em Parâmetros de Peças.", "", null, CodigoStatusWarning);
                }

                if (parametrosContato.FormaContato == null)
                {
                    throw new BeltaroException("[Erro 2062] Necessário definir Forma de Contato padrão em Parâmetros de Peças.", "", null, CodigoStatusWarning);
                }
            }

            return parametrosContato;
        }

        /// <summary>
        /// Sends a quote summary by SMS as a providence. It needs the atendimento's client, a
        /// revenda set up for SMS, and a client with SMS data; each missing one fails with its own
        /// warning. The text from MontaResumoOrcamento is recorded through GravaProvidenciaSMS with
        /// 'A', and a false result raises a warning instead of returning.
        /// </summary>
        public string GravaProvidenciaEnvioOrcamentoPorSms(ImpressaoOrcamentoModel orcamentoModel, DateTime? dataProcessamento)
        {
            int? codigoCliente = new PecPrecoCustoModulo().AchaCodigoCliente(orcamentoModel.InfoContato.Empresa, orcamentoModel.InfoContato.Revenda, orcamentoModel.InfoContato.Contato);
            if (!codigoCliente.HasValue)
                throw new BeltaroException("Falha ao localizar o cliente do atendimento", "", null, CodigoStatusWarning);

            CacProvidenciaModulo cacProvidenciaModulo = new CacProvidenciaModulo();
            IdentificadorClienteSMSModel dadosSMS = cacProvidenciaModulo.ObtemDadosSmsDoCliente(orcamentoModel.InfoContato.Empresa, orcamentoModel.InfoContato.Revenda, codigoCliente.Value);

            if (!dadosSMS.RevendaEnviaMensagemSms)
                throw new BeltaroException("Revenda não está configurada para o Envio de SMS", "", null, CodigoStatusWarning);
            if (!dadosSMS.ClienteRecebeMensagemSms)
                throw new BeltaroException("Cliente não possui dados necessários para Envio de SMS", "", null, CodigoStatusWarning);

            string mensagem = MontaResumoOrcamento(orcamentoModel);
            bool sucessoProvidencia = cacProvidenciaModulo.GravaProvidenciaSMS(orcamentoModel.InfoContato, mensagem, dadosSMS, 'A', dataProcessamento);

            if (sucessoProvidencia)
                return "Envio realizado com sucesso.";
            else
                throw new BeltaroException("Não foi possível realizar o envio do SMS.", "", null, CodigoStatusWarning);
        }

        /// <summary>
        /// Sends a quote through WhatsApp. The selected items and payment conditions are loaded
        /// before the client check. WhatsappPecasModulo converts them and sends them with the quote
        /// and the optional televendas parameters, and its result is returned as is.
        /// </summary>
        public RetornoWhatsAppModel GravaProvidenciaEnvioOrcamentoPorWhatsApp(ImpressaoOrcamentoModel orcamentoModel, DTO.Models.Televendas.TelParametroModel parametroTelevendas = null)
        {
            WhatsappPecasModulo whatsappModulo = new WhatsappPecasModulo();
            List<PecPecaBalcaoModel> pecPecaBalcaoModels = AtendimentoBalcaoModulo.GetPecasSelecionadas(orcamentoModel.InfoContato.Empresa, orcamentoModel.InfoContato.Revenda, orcamentoModel.InfoContato.Contato);
            List<PecConsultaCondicoesPagamentoAtendimentoBalcaoModel> pecParamsModels = new PecConsultaAtendimentoBalcaoModulo().GetCondicoesDePagamentoAtendimentoBalcao(orcamentoModel.InfoContato.Empresa, orcamentoModel.InfoContato.Revenda, orcamentoModel.InfoContato.Contato);

            int? codigoCliente = new PecPrecoCustoModulo().AchaCodigoCliente(orcamentoModel.InfoContato.Empresa, orcamentoModel.InfoContato.Revenda, orcamentoModel.InfoContato.Contato);
            if (!codigoCliente.HasValue)
                throw new BeltaroException("Falha ao localizar o cliente do atendimento", "", null, CodigoStatusWarning);
            List<ProdutoServicoWhatsappModel> produtos = whatsappModulo.GetPecas(pecPecaBalcaoModels);
            List<PagamentoWhatsappModel> pagamentos  = whatsappModulo.GetPagamentos(pecParamsModels);
            RetornoWhatsAppModel retorno = whatsappModulo.EnvioPorWhatsApp(orcamentoModel, codigoCliente.Value, produtos, pagamentos, parametroTelevendas);
            return retorno;
        }

        /// <summary>
        /// Builds the SMS text from the quote number, the validity date as dd/MM/yyyy, and the
        /// gross, discount and net values rounded with Arredonda(2). The amounts use ToString()
        /// without a format, so the decimal separator follows the current culture.
        /// </summary>
        private string MontaResumoOrcamento(ImpressaoOrcamentoModel orcamentoModel)
        {
            return "ENVIO DE MENSAGEM SMS :\r\n" +
            $"Orçamento: {orcamentoModel.NumeroOrcamento}\r\n" +
            "Validade: " + orcamentoModel.DataValidade.ToString("dd/MM/yyyy") +
            "\r\nValor Bruto: R$ " + orcamentoModel.ValorBruto.Arredonda(2).ToString() +
            "\r\nValor Desconto: R$ " + orcamentoModel.ValorDesconto.Arredonda(2).ToString() +
            "\r\nValor Liquido: R$ " + orcamentoModel.ValorLiquido.Arredonda(2).ToString();
        }
    }
}
