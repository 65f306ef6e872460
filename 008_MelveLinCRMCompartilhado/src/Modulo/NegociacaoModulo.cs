/*
 * Loads, checks and saves the simplified deal terms for a sales sheet, and builds the deal's PDF
 * proposal. ObterDadosNegociacao reads the latest VEI_FORMACAO_SIMPLIFICADA row and the comment of
 * the "NEG" activity. ValidaDadosNegociacao gathers every problem into one ExceptionList before
 * raising it; for a new-vehicle interest it may first fill in the interest's model and colours
 * from the proposal. AtualizaDadosNegociacao then records a new simplified-formation row, a
 * providence, and two activities, "NEG" and then "HPP", that carry the providence number.
 * ObterNegociacaoPDF requires a saved simulation, rejects clients whose credit block is 5,
 * collects the report data and returns the PDF bytes with an attachment header.
 */
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.Fabrica.Selrozo.Modulo;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Geral;
using MelveLin.Veiculo.Modulo;
using MelveLin.VeiculoCompartilhado.Modulo;
using iText.Kernel.Pdf;
using iText.Layout.Element;
using MelveLin.DTO.Models.Base;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Modulo;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.VeiculoCompartilhado.Modulo;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Mime;
using System.Text;
using DoubleExtensions = MelveLin.Utils.Extensions.DoubleExtensions;

namespace MelveLin.CRM.Compartilhado.Modulo
{
    public partial class NegociacaoModulo : BaseModulo
    {
        /// <summary>
        /// Activity code shared by the read, the providence and the activity writes, so the comment
        /// saved by AtualizaDadosNegociacao is the one ObterDadosNegociacao reads back.
        /// </summary>
        public const string ATIVIDADE = "NEG";
        /// <summary>
        /// Returns the current deal terms for a contact, or an empty model whose FormaContato is -1
        /// when no terms have been saved yet.
        /// </summary>
        public NegociacaoModel ObterDadosNegociacao(FiltroNegociacaoModel pFiltro)
        {
            NegociacaoModel retorno = null;
            StringBuilder sSql = new StringBuilder();
            string Comentario = "";
            // The activity lookup is keyed by company, dealer, contact, sheet and the "NEG" code,
            // the same key AtualizaDadosNegociacao posts with.
            CacAtividadeModel atividade = new CacAtividadeModel();
            atividade.Empresa = pFiltro.Empresa;
            atividade.Revenda = pFiltro.Revenda;
            atividade.Contato = pFiltro.Contato;
            atividade.Ficha = pFiltro.Ficha;
            atividade.Atividade = ATIVIDADE;
            CacAtividadeModulo cacAtividadeModulo = new CacAtividadeModulo();
            DataTable atividadeTB = cacAtividadeModulo.GetCacAtividade(atividade);
            // Only the first returned row's OBSERVACAO is used; with no activity the comment stays
            // empty.
            if (atividadeTB.Rows.Count > 0)
            {
                Comentario = atividadeTB.Rows[0]["OBSERVACAO"].ToString();
            }

            // Rows are ordered by SEQUENCIA. The loop below overwrites the result on each row, so
            // the row with the highest sequence is the one returned.
            sSql.Append($@"   select VAL_VEICULO,
                                     VAL_AGREGADOS, 
                                     PER_AGREGADOS,
                                     VAL_RECURSO_PROPRIO,
                                     PER_RECURSO_PROPRIO,
                                     VAL_FINANCIAMENTO,
                                     PER_FINANCIAMENTO,
                                     VAL_LEASING,
                                     PER_LEASING,
                                     VAL_CONSORSIO,
                                     PER_CONSORSIO,
                                     VAL_USADO_TROCA,
                                     PER_USADO_TROCA,
                                     VAL_TROCO_USADO,
                                     FORMA_CONTATO
                                from VEI_FORMACAO_SIMPLIFICADA
                               where EMPRESA = {pFiltro.Empresa.ToString()}
                                and REVENDA = {pFiltro.Revenda.ToString()}
                                and CONTATO = {pFiltro.Contato.ToString()}
                              order by SEQUENCIA");
            DataTable dtbResult = Conexao.GetInstance().GetData(sSql.ToString(), null, false).Tables[0];
            CacFormaContatoModulo cacFormaContato = new CacFormaContatoModulo();

            foreach (DataRow resultado in dtbResult.Rows)
            {
                // Each row builds a fresh model and discards the previous one, so the
                // form-of-contact list is fetched again for every row.
                retorno = new NegociacaoModel
                {
                    ValorVeiculo = resultado["VAL_VEICULO"].ToString().ToDouble(),
                    ValorAgregado = resultado["VAL_AGREGADOS"].ToString().ToDouble(),
                    PerAgregado = resultado["PER_AGREGADOS"].ToString().ToDouble(),
                    RecursoProprio = resultado["VAL_RECURSO_PROPRIO"].ToString().ToDouble(),
                    PerRecursoProprio = resultado["PER_RECURSO_PROPRIO"].ToString().ToDouble(),
                    Financiamento = resultado["VAL_FINANCIAMENTO"].ToString().ToDouble(),
                    PerFinanciamento = resultado["PER_FINANCIAMENTO"].ToString().ToDouble(),
                    Leasing = resultado["VAL_LEASING"].ToString().ToDouble(),
                    PerLeasing = resultado["PER_LEASING"].ToString().ToDouble(),
                    Consorsio = resultado["VAL_CONSORSIO"].ToString().ToDouble(),
                    PerConsorsio = resultado["PER_CONSORSIO"].ToString().ToDouble(),
                    UsadoNaTroca = resultado["VAL_USADO_TROCA"].ToString().ToDouble(),
                    PerUsadoNaTroca = resultado["PER_USADO_TROCA"].ToString().ToDouble(),
                    TrocoUsado = resultado["VAL_TROCO_USADO"].ToString().ToDouble(),
                    ListFormaContato = cacFormaContato.SelecionarFormaDeContato(pFiltro.Empresa, true, true, true, "", false, true, false),
                    FormaContato = resultado["FORMA_CONTATO"].ToString().ToInt() == 0 ? -1 : resultado["FORMA_CONTATO"].ToString().ToInt(),
                    Comentario = Comentario
                };
            }

            // No formation rows means no saved terms. All values keep the model's defaults, the
            // comment read above is not copied, and only the contact list and -1 are set.
            if (retorno == null)
                retorno = new NegociacaoModel
                {
                    ListFormaContato = cacFormaContato.SelecionarFormaDeContato(pFiltro.Empresa, true, true, true, "", false, true, false),
                    FormaContato = -1
                };
            return retorno;
        }
        /// <summary>
        /// Collects every validation message in one list and hands them to RaiseException at the
        /// end, so the caller sees all problems together rather than just the first.
        /// </summary>
        public void ValidaDadosNegociacao(AtualizaNegociacaoModel pFiltro)
        {
            ExceptionList mensagem = new ExceptionList();

            StringBuilder sSql = new StringBuilder();
            // Reads the interest of the sheet's main contact: model, exterior and interior colour,
            // and whether a new or used vehicle is wanted.
            sSql.Append($@"select CI.MODELO, CI.COR, CI.COR_INTERNA, PRETENDIDO_NU
                                    from CAC_INTERESSE CI
                                    join CAC_FICHA CF on (CI.EMPRESA = CF.EMPRESA and CI.REVENDA = CF.REVENDA and CI.CONTATO = CF.CONTATO_PRINCIPAL)
                                    where CF.EMPRESA = {pFiltro.Empresa}
                                      and CF.REVENDA = {pFiltro.Revenda}
                                      and CF.FICHA = {pFiltro.Ficha}");

            string modeloInteresse = "";
            string corInteresse = "";
            string corInternaInteresse = "";
            bool usado = false;

            DataSet result = Conexao.GetInstance().GetData(sSql.ToString(), null, false);
            if (result.Tables[0].Rows.Count > 0)
            {
                // Only "U" counts as used; a missing interest row or any other value is treated as
                // a new vehicle.
                usado = result.Tables[0].Rows[0]["PRETENDIDO_NU"].ToString().Trim() == "U";
                modeloInteresse = result.Tables[0].Rows[0]["MODELO"].ToString().Trim();
                corInteresse = result.Tables[0].Rows[0]["COR"].ToString().Trim();
                corInternaInteresse = result.Tables[0].Rows[0]["COR_INTERNA"].ToString().Trim();
            }

            //se for novo, atualiza o interesse com os dados da proposta, se necessário
            if (!usado)
            {
                // The proposal is consulted only when at least one of model, colour or interior
                // colour is missing from the interest.
                if (string.IsNullOrEmpty(modeloInteresse) || string.IsNullOrEmpty(corInteresse) || string.IsNullOrEmpty(corInternaInteresse))
                {
                    string modeloProposta = "";
                    string corProposta = "";
                    string corInternaProposta = "";

                    sSql.Clear();
                    // Each colour is resolved with a fallback order: the proposal's vehicle, then
                    // the order, then the interest's own code. It is then matched against VEI_COR
                    // or VEI_COR_INTERNA, so a code missing from those tables comes back empty.
                    // The model column is taken from CAC_INTERESSE.
                    sSql.Append($@"  select CI.MODELO, VCE.COR, VCI.COR COR_INTERNA, PRETENDIDO_NU
                              from CAC_FICHA CF
							  left join VEI_PROPOSTA VP on (VP.EMPRESA = CF.EMPRESA and VP.REVENDA = CF.REVENDA and VP.CONTATO = CF.CONTATO_PRINCIPAL)
							  left join VEI_PEDIDO VPE on (VPE.EMPRESA = VP.EMPRESA AND VPE.PEDIDO = VP.PEDIDO)
                              left join CAC_INTERESSE CI on (CI.EMPRESA = CF.EMPRESA and CI.REVENDA = CF.REVENDA and CI.CONTATO = CF.CONTATO_PRINCIPAL)
							  left join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and VV.VEICULO = VP.VEICULO)
							  left join VEI_COR VCE on (VCE.EMPRESA = CF.EMPRESA and VCE.COR = coalesce(VV.COR,coalesce(VPE.COR, CI.COR)))
							  left join VEI_COR_INTERNA VCI on (VCI.EMPRESA = CF.EMPRESA and VCI.COR = coalesce(VV.COR_INTERNA,COALESCE(VPE.COR_INTERNA,CI.COR_INTERNA)))
                             where CF.EMPRESA = {pFiltro.Empresa}
                               and CF.REVENDA = {pFiltro.Revenda}
                               and CF.FICHA = {pFiltro.Ficha}");
                    DataSet resultProposta = Conexao.GetInstance().GetData(sSql.ToString(), null, false);
                    // Only the first row is used when the sheet joins to several proposals or
                    // orders.
                    if (resultProposta.Tables[0].Rows.Count > 0)
                    {
                        modeloProposta = resultProposta.Tables[0].Rows[0]["MODELO"].ToString().Trim();
                        corProposta = resultProposta.Tables[0].Rows[0]["COR"].ToString().Trim();
                        corInternaProposta = resultProposta.Tables[0].Rows[0]["COR_INTERNA"].ToString().Trim();
                    }
                    List<string> colunasUpdate = new List<string>();

                    // Each field either adds a message when still empty or queues a column update
                    // when it differs from the interest; an equal value produces neither.
                    if (string.IsNullOrEmpty(modeloProposta))
                    {
                        mensagem.AddMessage("- Modelo não informado.");
                    }
                    else if (modeloProposta != modeloInteresse)
                    {
                        // Single quotes are doubled so the value stays inside the SQL string
                        // literal.
                        colunasUpdate.Add(" MODELO = '" + modeloProposta.Replace("'", "''") + "' ");
                    }

                    if (string.IsNullOrEmpty(corProposta))
                    {
                        mensagem.AddMessage("- Cor externa não informada.");
                    }
                    else if (corProposta != corInteresse)
                    {
                        colunasUpdate.Add(" COR = '" + corProposta.Replace("'", "''") + "' ");
                    }

                    if (string.IsNullOrEmpty(corInternaProposta))
                    {
                        mensagem.AddMessage("- Cor interna não informada.");
                    }
                    else if (corInternaProposta != corInternaInteresse)
                    {
                        colunasUpdate.Add(" COR_INTERNA = '" + corInternaProposta.Replace("'", "''") + "' ");
                    }

                    // The update runs only when at least one column changed. It is issued before
                    // the payment checks below, so it is sent even if those checks later add
                    // messages.
                    if (colunasUpdate.Count > 0)
                    {
                        // The row is found through the sheet's main contact, the same link the
                        // first query used to read the interest.
                        string update = $@" update CAC_INTERESSE set 
                                                    {string.Join(",", colunasUpdate)}
                                                   where EMPRESA =   {pFiltro.Empresa} 
                                                     and REVENDA =   {pFiltro.Revenda} 
                                                     and CONTATO =   (select CF.CONTATO_PRINCIPAL
                                                                        from CAC_FICHA CF
                                                                       where CF.EMPRESA = {pFiltro.Empresa}
                                                                         and CF.REVENDA = {pFiltro.Revenda}
                                                                         and CF.FICHA = {pFiltro.Ficha})";
                        Conexao.GetInstance().Execute(update, pFiltro);
                    }
                }
            }

            // A deal needs at least one payment source; TrocoUsado is not a source and is left out
            // of this check.
            if (DoubleExtensions.IsEqual(pFiltro.RecursoProprio, 0) &&
                DoubleExtensions.IsEqual(pFiltro.Financiamento, 0) &&
                DoubleExtensions.IsEqual(pFiltro.Leasing, 0) &&
                DoubleExtensions.IsEqual(pFiltro.Consorsio, 0) &&
                DoubleExtensions.IsEqual(pFiltro.UsadoNaTroca, 0))
            {
                mensagem.AddMessage("- Forma de pagamento não informada.");
            }
            if (DoubleExtensions.IsEqual(pFiltro.ValorVeiculo, 0))
            {
                mensagem.AddMessage("- Valor do veículo não informado.");
            }

            if (pFiltro.FormaContato == -1)
            {
                mensagem.AddMessage("- Forma de contato não informada.");
            }

            // Example: vehicle 50000 plus add-ons 2000 gives 52000. Own funds 10000, financing
            // 30000 and trade-in 15000, minus trade-in change 3000, also give 52000, so the totals
            // match and no message is added.
            double totalNegociado = pFiltro.ValorVeiculo + pFiltro.ValorAgregado;

            double totalPago = pFiltro.RecursoProprio + pFiltro.Financiamento + pFiltro.Leasing + pFiltro.Consorsio + pFiltro.UsadoNaTroca - pFiltro.TrocoUsado;

            // A total of zero or below is reported as missing.
            if (DoubleExtensions.LessThan(totalNegociado, 0) ||
                DoubleExtensions.IsEqual(totalNegociado, 0))
            {
                mensagem.AddMessage("- Total negociado não informado");
            }

            // The comparison goes through DoubleExtensions.IsEqual rather than ==; the message
            // shows both totals in default double formatting.
            if (!DoubleExtensions.IsEqual(totalNegociado, totalPago))
            {
                mensagem.AddMessage("- Total negociado (" + totalNegociado.ToString() + ") é diferente do total pago (" + totalPago.ToString() + ")");
            }

            // The second condition is true when the summed appraisal value is zero or negative.
            // Because of the coalesce, a sheet with no appraisals gives 0, which triggers this
            // message.
            if (DoubleExtensions.GreaterThan(pFiltro.UsadoNaTroca, 0) && !DoubleExtensions.GreaterThan(CarregaValorVeiculosAvaliados(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Ficha), 0))
            {
                mensagem.AddMessage("- Valor de usado na troca não existe como dados de usado.");
            }
            // Raised only after the interest update and all checks, so every message gathered
            // above reaches the caller at once.
            mensagem.RaiseException();
        }

        /// <summary>
        /// Sums the appraisal values linked to a sheet; coalesce makes the query return 0 for a
        /// sheet with no appraisals, so row 0 always has a value.
        /// </summary>
        private double CarregaValorVeiculosAvaliados(int Empresa, int Revenda, long Ficha)
        {
            string sql = $@"select coalesce(SUM(VA.VAL_AVALIACAO), 0) as VAL_AVALIACAO
                              from VEI_AVALIACAO VA
                              join VEI_AVALIACAO_FICHA VAF on (VAF.EMPRESA = VA.EMPRESA and VAF.AVALIACAO = VA.AVALIACAO)
                             where VAF.EMPRESA = {Empresa}
                               and VAF.REVENDA = {Revenda}
                               and VAF.FICHA = {Ficha}";
            return double.Parse(Conexao.GetInstance().GetData(sql, null, false).Tables[0].Rows[0][0].ToString());
        }

        /// <summary>
        /// Saves the submitted terms and logs the change. A formation row with a new Sequencia is
        /// posted, so ObterDadosNegociacao, which keeps the highest sequence, will show these
        /// terms.
        /// </summary>
        public void AtualizaDadosNegociacao(AtualizaNegociacaoModel pFiltro)
        {
            FuncoesGerais funcoes = new FuncoesGerais();
            VeiFormacaoSimplificadaModel negociacao = new VeiFormacaoSimplificadaModel
            {
                Sequencia = funcoes.BuscaProximoNumero(1, 1, "VEI_FORMACAO_SIMPLIFICADA", "SEQUENCIA"),
                DataFormacao = DateTime.Now,
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                Contato = pFiltro.Contato,
                Ficha = pFiltro.Ficha,
                ValVeiculo = pFiltro.ValorVeiculo,
                ValAgregados = pFiltro.ValorAgregado,
                PerAgregados = pFiltro.PerAgregado,
                ValRecursoProprio = pFiltro.RecursoProprio,
                PerRecursoProprio = pFiltro.PerRecursoProprio,
                ValFinanciamento = pFiltro.Financiamento,
                PerFinanciamento = pFiltro.PerFinanciamento,
                ValLeasing = pFiltro.Leasing,
                PerLeasing = pFiltro.PerLeasing,
                ValConsorsio = pFiltro.Consorsio,
                PerConsorsio = pFiltro.PerConsorsio,
                ValUsadoTroca = pFiltro.UsadoNaTroca,
                PerUsadoTroca = pFiltro.PerUsadoNaTroca,
                ValTrocoUsado = pFiltro.TrocoUsado,
                FormaContato = pFiltro.FormaContato
            };
            new VeiFormacaoSimplificadaModulo().PostVeiFormacaoSimplificada(negociacao);

            // The providence history uses the user's comment when given, else the fixed text
            // "Negociacao atualizada".
            string historico = "Negociacao atualizada";
            if (!string.IsNullOrEmpty(pFiltro.Comentario))
            {
                historico = pFiltro.Comentario;
            }
            CacProvidenciaModulo providenciaMod = new CacProvidenciaModulo();
            // The returned providence number is stored on both activities posted below.
            int providencia = providenciaMod.IncluirProvidencia(
                                                    pFiltro.Empresa,
                                                    pFiltro.Revenda,
                                                    pFiltro.Contato,
                                                    pFiltro.Usuario,
                                                    -1,
                                                    pFiltro.FormaContato,
                                                    pFiltro.FormaContato,
                                                    historico,
                                                    null,
                                                    -1,
                                                    false,
                                                    ATIVIDADE,
                                                    "S",
                                                    "N",
                                                    "M");

            //Atualiza dados em cac_atividade
            CacAtividadeModel atividade = new CacAtividadeModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                Contato = pFiltro.Contato,
                Ficha = pFiltro.Ficha,
                Atividade = ATIVIDADE,
                Status = "R",
                DtaAtividade = DateTime.Now,
                DtaContatoAgendado = null,
                DtaContatoRealizado = DateTime.Now,
                Observacao = pFiltro.Comentario,
                Integrado = "N",
                Providencia = providencia
            };

            // The "NEG" activity is posted with status "R" and the contact marked as done now; its
            // Observacao is the comment ObterDadosNegociacao later reads.
            CacAtividadeModulo cacAtividadeModulo = new CacAtividadeModulo();
            cacAtividadeModulo.PostCacAtividade(atividade);
            //a atualização da negociação atualiza também o status da negociação no HPP
            atividade.Atividade = "HPP";
            atividade.Status = null;
            atividade.Observacao = null;
            cacAtividadeModulo.PostCacAtividade(atividade, true);
        }

        /// <summary>
        /// Returns the year and fuel data for a model. When the model is not found it returns an
        /// empty model rather than null. Any failure is rethrown as BeltaroException carrying the
        /// original message.
        /// </summary>
        public ModeloNegociadoModel ObterDadosModeloNegociado(int Empresa, string Modelo)
        {
            try
            {
                ModeloNegociadoModel modelo = new ModeloNegociadoModel();
                // A null Modelo gives an empty literal ''; quotes are doubled to keep the value
                // inside the literal.
                string sql = $@"select VM.BUILD_YEAR, VM.MODEL_YEAR, VM.COMBUSTIVEL from VEI_MODELO VM where VM.EMPRESA = {Empresa} and VM.MODELO = '{Modelo?.Replace("'", "''")}'";
                DataSet result = Conexao.GetInstance().GetData(sql, null, false);
                if (result.Tables[0].Rows.Count > 0)
                {
                    // Years are read from the first matching row only; the fuel code is then
                    // looked up to fill both code and description.
                    modelo.AnoFabricao = result.Tables[0].Rows[0]["BUILD_YEAR"].ToString().Trim().ToInt();
                    modelo.AnoModelo = result.Tables[0].Rows[0]["MODEL_YEAR"].ToString().Trim().ToInt();
                    var vehCombustivel = new ToyCombustivelModulo().ObterCombustivel(result.Tables[0].Rows[0]["COMBUSTIVEL"].ToString().Trim());
                    modelo.Combustivel = vehCombustivel.Combustivel;
                    modelo.CombustivelDescricao = vehCombustivel.CombustivelDescricao;
                }

                return modelo;
            }
            catch (Exception exception)
            {
                throw new BeltaroException("Falha ao obter dados do modelo negociado. " + exception.Message);
            }
        }

      
        /// <summary>
        /// Builds the negotiation PDF. The simulation must already be saved, and the client must
        /// not have credit block 5. The remaining steps only fill the report model before
        /// rendering.
        /// </summary>
        public ImprimirNegociacaoResponse ObterNegociacaoPDF(ImprimirNegociacaoRequest request, bool mostrarParametrosDRARORO = false)
        {
            NegociacaoFaaModulo modulo = new NegociacaoFaaModulo();

            VeiFormacaoModulo veiFormacaoModulo = new VeiFormacaoModulo();
            var sequenciaNegociacao = veiFormacaoModulo.VerificaSequencia(request.Sequencia);

            // A sequence not yet saved aborts with status 412 before any report data is read.
            if (!sequenciaNegociacao.HasValue)
                throw new BeltaroException("A simulação deve ser gravada antes de realizar a impressão.", "", null, 412);

            ImprimirNegociacaoModel response = new ImprimirNegociacaoModel();

            // The simulation, loaded here, supplies the vehicle and user used further down.
            response.DadosSimulacao = modulo.GetNegociacao(request.Sequencia, request.Empresa, request.Revenda, request.Contato, request.Cliente, request.UsuarioAplicacao);

            VeiParametroModulo veiParametroModulo = new VeiParametroModulo();
            // The default observation is added only when the dealer has one configured; otherwise
            // Observacao is left unset.
            int? observacaoPadraoVeiParametro = veiParametroModulo.ObservacaoFormacao(request.Empresa, request.Revenda);
            if (observacaoPadraoVeiParametro.HasValue)
            {
                ManutencaoPropostaModulo propostaModulo = new ManutencaoPropostaModulo();
                response.Observacao = propostaModulo.ObterObservacaoPadrao(request.Empresa, request.Revenda, observacaoPadraoVeiParametro.Value);
            }

            string consultaBloqueioCliente = $@"SELECT
                                         BLOQUEIO_CREDITO
                                       FROM
                                         FAT_CLIENTE
                                       WHERE
                                         CLIENTE = :Cliente";

            // The credit block is read by bound parameter; value 5 stops printing with "Cliente
            // com venda suspensa."
            if (DbContext.ObterScalar<int>(consultaBloqueioCliente, new { Cliente = request.Cliente }) == 5)
            {
                throw new BeltaroException("Cliente com venda suspensa.");
            }

            // The brand logo is considered only when the caller asks for it; otherwise ImgLogo is
            // never set.
            if (mostrarParametrosDRARORO)
            {
                GerRevendaModulo revendaModulo = new GerRevendaModulo(request.Empresa, request.Revenda);
                if (revendaModulo.RevendaVendeOutraMarca(revendaModulo.Empresa, revendaModulo.Revenda) == 'S' &&
                    revendaModulo.Marca == "MITS" || revendaModulo.Marca == "SUZU")
                {
                    response.ImgLogo = revendaModulo.Marca;
                }
            }

            response.NomeGerUsuario = GerUsuario.BuscaNome(response.DadosSimulacao.UsuarioAplicacao);

            // The subtotal is set only when there are optional items. It is the sum of their
            // values, with missing values as 0, plus the base value. For example, options 1200 and
            // 800 with a base of 90000 give 92000.
            response.ParametrosOpcionais = modulo.ObterParametrosOpcionais(request.Empresa, response.DadosSimulacao.Parametros.Veiculo);
            if (response.ParametrosOpcionais.Count > 0)
            {
                response.SubTotal = response.ParametrosOpcionais.Sum(x => x.ValorOpcional.GetValueOrDefault(0));
                response.SubTotal += response.DadosSimulacao.Parametros.ValBase.GetValueOrDefault(0);
            }

            // With no matching vehicle record, colour and chassis become empty strings and both
            // years stay null.
            var infoVeiculo = ObterInfoVeiculo(request.Empresa, response.DadosSimulacao.Parametros.Veiculo);
            response.DesCor = infoVeiculo?.DesCor ?? "";
            response.Chassi = infoVeiculo?.Chassi ?? "";
            response.AnoModelo = infoVeiculo?.AnoModelo;
            response.AnoFabricacao = infoVeiculo?.AnoFabricacao;

            var responseReturn = new ImprimirNegociacaoResponse();
            using MemoryStream stream = new MemoryStream();
            // The report writes into the memory stream and is closed before ToArray, so the bytes
            // are read once writing has finished.
            new NegociacaoVeiculoReport(response, new PdfDocument(new PdfWriter(stream))).Close();
            responseReturn.File = stream.ToArray();
            // The header marks the file as an attachment named after the simulation sequence, for
            // example PropostaNegociacao_123.pdf.
            var header = new ContentDisposition
            {
                FileName = $"PropostaNegociacao_{response.DadosSimulacao.Sequencia}.pdf",
                DispositionType = DispositionTypeNames.Attachment
            };
            responseReturn.Header = header.ToString();

            return responseReturn;
        }

        /// <summary>
        /// Returns model year, build year, chassis and colour description for a vehicle. A row
        /// exists only when the vehicle, a service record with the same chassis, and a colour row
        /// for the same company all match. The caller handles a null result.
        /// </summary>
        private ObterInfoVeiculoResult ObterInfoVeiculo(int empresa, string veiculo)
        {
            string consulta =
                        @"SELECT
                          F.ANO_MODELO as AnoModelo, 
                          F.ANO_FABRICACAO as AnoFabricacao,
                          F.CHASSI AS Chassi,
                          VC.DES_COR AS DesCor
                        FROM
                          VEI_VEICULO V,
                          OFI_FICHA_SEGUIMENTO F,
                          VEI_COR VC
                        WHERE
                          V.CHASSI = F.CHASSI
                          AND V.EMPRESA = :empresa
                          AND VC.COR = V.COR
                          AND VC.EMPRESA = V.EMPRESA
                          AND V.VEICULO = :veiculo";

            // The anonymous object's property names match the :empresa and :veiculo placeholders,
            // so the values are bound as parameters.
            return this.DbContext.Obter<ObterInfoVeiculoResult>(consulta, new { empresa, veiculo });
        }
    }
}
