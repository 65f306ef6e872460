/*
 * Builds and parses the text of workshop requests opened for DRARORO recalls. It asks the maker's
 * recall service, using XML over HTTP, for the recalls of a contact's chassi. It also records
 * whether each selected recall was carried out. ObterRecall and RealizarRecall both start with
 * ConsultaRecall, which resolves the chassi, gets the credentials through ObterParametros, and
 * posts the query. The chassi it returns keys every DRARORO_RECALL_REALIZADO lookup and write. The
 * description format is shared by MontaDescricaoSolicitacaoRecall, which writes it, and by the
 * regex and its two readers, which parse it back.
 */
using MelveLin.DTO.Models.Fabrica.DRARORO;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.DTO.Requests.Fabrica.DRARORO;
using MelveLin.DTO.Responses.Fabrica.DRARORO;
using MelveLin.DTO.Results.Fabrica.DRARORO;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.DRARORO.Modulos;
using MelveLin.Geral.Modulo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace MelveLin.Application.Fabrica.DRARORO.Modulos
{
    /// <summary>
    /// Recalls of the DRARORO group (Suzuki, Mitsubishi) for the chassi of a workshop contact: the
    /// pending ones and the history come from the maker's recall service; carrying one out opens
    /// a workshop request whose description names the recall, and the outcome is kept in
    /// DRARORO_RECALL_REALIZADO.
    /// </summary>
    public class FabricaDRARORORecallApplicationModulo : BaseModulo
    {
        /// <summary>
        /// Description of the workshop request opened for a recall: {0} recall code, {1} DPC code,
        /// {2} recall description. SolicitacaoRecallDRARORO and DesmontaDescricaoSolicitacaoRecall
        /// read descriptions written with this same format.
        /// </summary>
        public const string FORMATO_DESCRICAO_SOLICITACAO_RECALL = "RECALL DRARORO {0}|{1} - {2}";
        /// <summary>
        /// MontaDescricaoSolicitacaoRecall cuts longer descriptions to this length. For example,
        /// recall "R1" and DPC "D2" give a 23-character prefix, so a 500-character recall
        /// description becomes 523 characters and is cut to 400.
        /// </summary>
        private const int TAMANHO_MAXIMO_DESCRICAO_SOLICITACAO = 400;
        /// <summary>
        /// Sent as TBuscaRecall.versao on every query.
        /// </summary>
        private const string VERSAO_SERVICO_RECALL = "1.00";
        /// <summary>
        /// Motive type used both to list the non-completion reasons in ObterRecall and to resolve a
        /// chosen reason in RealizarRecall, so the two always offer and accept the same set.
        /// </summary>
        private const char TIPO_MOTIVO_NAO_REALIZACAO = '5';

        /// <summary>
        /// Regex.Escape turns "{" into "\{" but leaves "}" alone, so undoing "\{" restores {0}, {1}
        /// and {2} for string.Format to fill with the named groups. The escaped "|", spaces and " -
        /// " stay literal. The pattern is ^RECALL\ DRARORO\
        /// (?&lt;recall&gt;[^|]*)\|(?&lt;dpc&gt;[^|]*?)\ -\ (?&lt;descricao&gt;.*)$. Singleline
        /// lets the description span line breaks. For example, "RECALL DRARORO AB12|X9 - Troca"
        /// gives recall AB12 and dpc X9.
        /// </summary>
        private static readonly Regex regexDescricaoSolicitacaoRecall = new Regex(
            "^" + string.Format(Regex.Escape(FORMATO_DESCRICAO_SOLICITACAO_RECALL).Replace(@"\{", "{"),
                                "(?<recall>[^|]*)", "(?<dpc>[^|]*?)", "(?<descricao>.*)") + "$",
            RegexOptions.Singleline);

        public FabricaDRARORORecallApplicationModulo() : this(null)
        {
        }

        public FabricaDRARORORecallApplicationModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// True when the request description was written by RealizarRecall.
        /// </summary>
        public static bool SolicitacaoRecallDRARORO(string descricao)
        {
            // Null or empty text returns false without running the regex.
            return !string.IsNullOrEmpty(descricao) && regexDescricaoSolicitacaoRecall.IsMatch(descricao);
        }

        /// <summary>
        /// Splits a recall request description into its recall and DPC codes; both come back
        /// null when the description is not a recall request.
        /// </summary>
        public static void DesmontaDescricaoSolicitacaoRecall(string descricao, out string codigoRecall, out string codigoRecallDpc)
        {
            // Both out values must be assigned before any return. Null therefore means the text
            // did not match. A matching description with empty codes gives empty strings instead.
            codigoRecall = null;
            codigoRecallDpc = null;

            if (string.IsNullOrEmpty(descricao))
            {
                return;
            }

            // The lazy dpc group stops at the first " - ". A DPC code that contains " - "
            // therefore ends early, and the rest falls into the description.
            var match = regexDescricaoSolicitacaoRecall.Match(descricao);
            if (match.Success)
            {
                codigoRecall = match.Groups["recall"].Value;
                codigoRecallDpc = match.Groups["dpc"].Value;
            }
        }

        /// <summary>
        /// Fills FORMATO_DESCRICAO_SOLICITACAO_RECALL and trims the result to
        /// TAMANHO_MAXIMO_DESCRICAO_SOLICITACAO. A null recall description formats as empty, so the
        /// text still ends in " - " and still matches the regex. Truncation cuts only the tail.
        /// When the codes are short, the prefix survives and the description can still be parsed
        /// back.
        /// </summary>
        public static string MontaDescricaoSolicitacaoRecall(string codigoRecall, string codigoRecallDpc, string descricaoRecall)
        {
            string descricao = string.Format(FORMATO_DESCRICAO_SOLICITACAO_RECALL, codigoRecall, codigoRecallDpc, descricaoRecall);
            return descricao.Length > TAMANHO_MAXIMO_DESCRICAO_SOLICITACAO ? descricao.Substring(0, TAMANHO_MAXIMO_DESCRICAO_SOLICITACAO) : descricao;
        }

        /// <summary>
        /// Pending recalls (each marked Realizado when this contact already carried it out), the
        /// recall history of the chassi and the reasons offered for not carrying one out.
        /// </summary>
        public FabricaDRARORORecallResponseModel ObterRecall(int Empresa, int Revenda, long Contato)
        {
            // ConsultaRecall throws on a missing chassi, an HTTP failure or a service error
            // status, so nothing below runs in those cases. The chassi it returns is reused for
            // the Realizado lookup.
            var retornoServico = ConsultaRecall(Empresa, Revenda, Contato, out string chassi);
            var realizadoModulo = new DRARORORecallRealizadoModulo(DbContext);

            var response = new FabricaDRARORORecallResponseModel();

            // A null list from the service is treated as empty, so a chassi with no pending
            // recalls gives an empty RecallsPendentes.
            foreach (var recall in retornoServico.RecallPendente ?? new List<TRecall>())
            {
                // DtaEfetiva is parsed with the pattern yyyyMMddHHmmss and the current culture.
                // Empty text gives DateTime's default value. Non-empty text in any other shape
                // makes ParseExact throw a FormatException.
                var pendente = new FabricaDRARORORecallPendenteModel
                {
                    CodigoRecallDpc = recall.CodRecallDPC,
                    CodigoRecall = recall.CodRecall,
                    DescricaoRecall = recall.DesRecall,
                    DataEfetiva = string.IsNullOrEmpty(recall.DtaEfetiva) ? default : DateTime.ParseExact(recall.DtaEfetiva, "yyyyMMddHHmmss", null),
                    DescricaoDpdc = recall.DesDPCD,
                    NroNewsLetter = recall.NroNewsletter,
                    DescricaoFalha = recall.DesFalha,
                    Itens = (recall.ItensRecall ?? new List<TItemRecall>()).Select(item => new FabricaDRARORORecallItemModel
                    {
                        CodigoRecallDpc = recall.CodRecallDPC,
                        CodigoRecall = recall.CodRecall,
                        TipoItem = item.TipoItem,
                        CodigoItem = item.CodItem,
                        Quantidade = item.QtdItem,
                        CodigoAplicada = item.CodAplicada,
                        QuantidadeAplicada = item.QtdAplicada,
                        ItemMaoObra = item.ItemMO,
                        QuantidadeItemMaoObra = item.QtdItemMO,
                        ItemMaoObraComplementar = item.ItemMOCompl
                    }).ToList()
                };

                // One database lookup runs per pending recall. The key includes the chassi, so a
                // record saved for this contact under another chassi does not mark the recall as
                // Realizado.
                if (realizadoModulo.ExisteRecallRealizado(new DRARORORecallRealizadoModel
                {
                    Empresa = Empresa,
                    Revenda = Revenda,
                    Contato = Contato,
                    CodRecall = recall.CodRecall,
                    CodRecallDpc = recall.CodRecallDPC,
                    Chassi = chassi
                }))
                {
                    pendente.Realizado = true;
                }

                response.RecallsPendentes.Add(pendente);
            }

            // History entries are converted as they come, through the model's constructor, with no
            // Realizado check.
            foreach (var recall in retornoServico.RecallHistorico ?? new List<TRecall>())
            {
                response.RecallsHistorico.Add(new FabricaDRARORORecallHistoricoModel(recall));
            }

            // Loaded with TIPO_MOTIVO_NAO_REALIZACAO, the same type RealizarRecall uses to resolve
            // MotivoCancelamento.
            response.MotivosNaoRealizacao = new GerMotivoModulo(DbContext).SelecionarMotivoContato(Empresa, Revenda, TIPO_MOTIVO_NAO_REALIZACAO);

            return response;
        }

        /// <summary>
        /// R opens a workshop request of the recall service type on the contact and records the
        /// recall as done; N records it as not done with the reason; A (to be scheduled) leaves it
        /// pending. Returns the outcome message.
        /// </summary>
        public string RealizarRecall(FabricaDRARORORecallRequestModel parametros)
        {
            // A null request, a null list or an empty list is refused with 412 before any service
            // call.
            if (parametros?.Recalls == null || parametros.Recalls.Count == 0)
            {
                throw new BeltaroException("Nenhum recall informado.", 412);
            }

            var ofiSolicitacaoModulo = new OfiSolicitacaoModulo(DbContext);
            var realizadoModulo = new DRARORORecallRealizadoModulo(DbContext);

            // The pending list gives each recall's description for the request (a contact without chassi is refused there).
            var pendentes = ConsultaRecall(parametros.Empresa, parametros.Revenda, parametros.Contato, out string chassi).RecallPendente ?? new List<TRecall>();
            // motivos and tipoServicoRecall start null. Each is loaded on its first use in the
            // loop and then kept, so a batch without N or R items never queries them.
            List<GerMotivoContatoModel> motivos = null;
            string tipoServicoRecall = null;
            int realizados = 0, naoRealizados = 0, agendados = 0;

            foreach (var recall in parametros.Recalls)
            {
                // A record is built for every item, but it is saved only in the R and N branches.
                // DataRecall is taken separately for each item.
                var registro = new DRARORORecallRealizadoModel
                {
                    Empresa = parametros.Empresa,
                    Revenda = parametros.Revenda,
                    Contato = parametros.Contato,
                    CodRecall = recall.CodigoRecall,
                    CodRecallDpc = recall.CodigoRecallDpc,
                    Chassi = chassi,
                    DataRecall = DateTime.Now,
                    Justificativa = recall.Justificativa
                };

                switch (recall.Status)
                {
                    case 'R':
                        // The service type is read once per call. If none is registered, the first
                        // R item throws, after any earlier items in the list have already been
                        // processed.
                        if (tipoServicoRecall == null)
                        {
                            tipoServicoRecall = new OfiTipoServicoModulo(DbContext).ObterTipoServicoRecall(parametros.Empresa, parametros.Revenda);
                            if (string.IsNullOrEmpty(tipoServicoRecall))
                            {
                                throw new BeltaroException("Nenhum tipo de serviço de garantia cadastrado para o recall.", 412);
                            }
                        }

                        // The match needs both codes. A recall missing from the service's pending
                        // list gives null, and its request description then ends in " - " with
                        // nothing after it.
                        var pendente = pendentes.FirstOrDefault(p => p.CodRecall == recall.CodigoRecall && p.CodRecallDPC == recall.CodigoRecallDpc);

                        // The request is opened before the recall record is written. If
                        // IncluiSolicitacaoOS throws, this item's DRARORO_RECALL_REALIZADO record
                        // is never written.
                        ofiSolicitacaoModulo.IncluiSolicitacaoOS(new OfiSolicitacaoModel
                        {
                            Empresa = parametros.Empresa,
                            Revenda = parametros.Revenda,
                            Contato = parametros.Contato,
                            DesSolicitacao = MontaDescricaoSolicitacaoRecall(recall.CodigoRecall, recall.CodigoRecallDpc, pendente?.DesRecall),
                            Situacao = 1,
                            TipoServico = tipoServicoRecall,
                            DtaInclusao = DateTime.Now
                        });

                        registro.Realizado = 'S';
                        realizadoModulo.Atualiza(registro);
                        realizados++;
                        break;

                    case 'N':
                        // A non-completion needs either a motive code or a typed justification.
                        // Lacking both, the item is refused with 412.
                        if (recall.MotivoCancelamento == null && string.IsNullOrEmpty(recall.Justificativa))
                        {
                            throw new BeltaroException($"Informe o motivo da não realização do recall {recall.CodigoRecall}.", 412);
                        }

                        if (recall.MotivoCancelamento != null)
                        {
                            motivos ??= new GerMotivoModulo(DbContext).SelecionarMotivoContato(parametros.Empresa, parametros.Revenda, TIPO_MOTIVO_NAO_REALIZACAO);
                            // A motive code that is not in the list leaves Justificativa exactly
                            // as typed. When a code is given without text, that can mean null.
                            var motivo = motivos.FirstOrDefault(m => m.Motivo == recall.MotivoCancelamento);
                            if (motivo != null)
                            {
                                // The motive text comes first and the typed text follows. For
                                // example, motive "Cliente ausente" with justification "viajou" is
                                // stored as "Cliente ausente - viajou".
                                registro.Justificativa = string.IsNullOrEmpty(recall.Justificativa) ? motivo.DesMotivo : motivo.DesMotivo + " - " + recall.Justificativa;
                            }
                        }

                        registro.Realizado = 'N';
                        realizadoModulo.Atualiza(registro);
                        naoRealizados++;
                        break;

                    // Any other status, including A, is only counted, and nothing is written for
                    // it.
                    default:
                        agendados++;
                        break;
                }
            }

            // For example, two R items, one N item and one A item give "Recall: 2 realizado(s), 1
            // não realizado(s), 1 agendado(s)."
            return $"Recall: {realizados} realizado(s), {naoRealizados} não realizado(s), {agendados} agendado(s).";
        }

        /// <summary>
        /// Asks the maker's recall service for the chassi of the contact, with the dealer number
        /// and the service address of the company.
        /// </summary>
        private TRetornoRecall ConsultaRecall(int pEmpresa, int pRevenda, long pContato, out string chassi)
        {
            // The chassi is returned through the out parameter before the service call, so both
            // callers use the same value that was sent in the query.
            chassi = new OfiAtendimentoModulo(DbContext).ObterChassi(pEmpresa, pRevenda, pContato);
            if (string.IsNullOrEmpty(chassi))
            {
                throw new BeltaroException($"[Erro 2323] Contato {pContato} sem chassi informado.", 412);
            }

            var parametros = ObterParametros(pEmpresa, pRevenda);

            var busca = new TBuscaRecall
            {
                versao = VERSAO_SERVICO_RECALL,
                Cabecalho = new TCabecalho
                {
                    Usuario = parametros.Usuario,
                    Senha = parametros.Senha,
                    ChaveAcesso = parametros.Chave
                },
                Filtro = new TFiltroRecall
                {
                    NumeroDN = parametros.NumeroDN,
                    Chassi = chassi
                }
            };

            // The TBuscaRecall object is serialized to XML and posted as the raw request body.
            // Transport failures come back in the response rather than as exceptions, so the
            // IsSuccessful check below covers them.
            var client = new RestClient(parametros.Url);
            var request = new RestRequest(Method.POST);
            request.AddParameter("application/xml", ManipularXml.SerializarXml(busca), ParameterType.RequestBody);
            var response = client.Execute(request);

            if (!response.IsSuccessful)
            {
                // ErrorMessage carries transport errors. When it is null, the HTTP status text is
                // shown instead.
                throw new BeltaroException($"Recall DRARORO: o serviço respondeu {(int)response.StatusCode} - {response.ErrorMessage ?? response.StatusDescription}.", 412);
            }

            var retorno = ManipularXml.DeserializarXml<TRetornoRecall>(response.Content ?? "");

            // The service reports its own failures in the status block of the reply.
            if (retorno?.Status != null && !string.IsNullOrEmpty(retorno.Status.Codigo) && retorno.Status.Codigo.TrimStart('0') != string.Empty)
            {
                // Reached only when Codigo contains a character other than leading zeros. For
                // example, "000" passes as success, while "012" trims to "12" and throws with the
                // service's description.
                throw new BeltaroException($"Recall DRARORO: {retorno.Status.Codigo} - {retorno.Status.Descricao}", 412);
            }

            // A missing reply becomes an empty TRetornoRecall, so callers only have to handle null
            // lists, never a null result.
            return retorno ?? new TRetornoRecall();
        }

        /// <summary>
        /// The service address is looked up by company only, while the dealer number depends on
        /// both company and store. User, password and access key come from DadosSecretosModel and
        /// are the same for every store. A missing address is refused with 412.
        /// </summary>
        private FabricaDRARORORecallParametrosModel ObterParametros(int pEmpresa, int pRevenda)
        {
            string url = new DRAROROParametroRecallModulo(DbContext).ObterUrlRecall(pEmpresa);
            if (string.IsNullOrEmpty(url))
            {
                throw new BeltaroException($"Endereço do serviço de recall não cadastrado para a empresa {pEmpresa}.", 412);
            }

            return new FabricaDRARORORecallParametrosModel
            {
                Usuario = DadosSecretosModel.UsuarioDRARORORecall,
                Senha = DadosSecretosModel.SenhaDRARORORecall,
                Chave = DadosSecretosModel.ChaveDRARORORecall,
                NumeroDN = new DRAROROParametroModulo(DbContext).ObterDn(pEmpresa, pRevenda),
                Url = url
            };
        }
    }
}
