/*
 * Builds a workshop data extract from the service-order tables and delivers it as
 * semicolon-separated text, either to the caller or through a scheduled job.
 * ListaExtracaoDeDadosOficina validates the filters and runs one large SQL query. It then fills
 * each row's operator column with one extra query per row. ProcessaDadosEmString turns those rows
 * into text. The scheduling methods store and read jobs under menu code -20300 through a shared
 * GerAgendamentoBaseModulo. ExecutaExtracaoDeDados is the job's entry point: it loads the saved
 * filters, builds the text, emails it, then posts it to a web service.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.ComponentModel;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral;
using MelveLin.Utils.Enums;
using static MelveLin.Application.CRM.Modulo.ExtracaoDeDadosModulo;
using MelveLin.Utils.Geral;
using System.Data;
using System.Dynamic;
using Dapper;
using System.Linq;
using MelveLin.ExceptionManager;
using MimeKit;

namespace MelveLin.Application.CRM.Modulo
{
    /// <summary>
    /// Workshop ("Oficina") is the only care type with a branch. Any other selection yields an
    /// empty list or an empty byte array.
    /// </summary>
    public class ExtracaoDeDadosModulo : BaseModulo
    {

        /// <summary>
        /// Form key for the user's saved default filters, read by ObterFiltros through GerDefault.
        /// </summary>
        public const string FORMULARIO = "FiltroExtracaoDeDados";
        /// <summary>
        /// Oficina is the only member and has no explicit value, so it is 0. That is the "0" that
        /// ListaExtracaoDeDados and GerarExtracaoDeDados look for in TipoAtendimento.
        /// </summary>
        private enum TipoAtendimentoEnum
        {
            [Description("Oficina")]
            Oficina
        }

        /// <summary>
        /// One scheduling module instance, built with a null argument, shared by every scheduling
        /// method in this class.
        /// </summary>
        private readonly GerAgendamentoBaseModulo agendamentoModulo = new GerAgendamentoBaseModulo(null);

        /// <summary>
        /// Builds a fixed-list selector for care types. Its key column is "Código" and its
        /// description column is "Tipo Atendimento". The multi-select flag and the current
        /// selection come from the request.
        /// </summary>
        public static SelRegistroListaFixa<SelRegistroListaFixaModel> SelRegistroTipoAtendimento(TipoAtendimentoSelRegistro request)
        {
            SelRegistroListaFixa<SelRegistroListaFixaModel> rota = new()
            {
                fChaveTipoString = false,
                fCampoChave = "Código",
                fCampoDescricao = "Tipo Atendimento",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Código", "Tipo Atendimento" },
                fIndice = 0,
                fMultiplaEscolha = request.MultiplaEscolha,
                fSelecionados = request.Selecionados
            };

            // The rows come from the enum options, so the list has exactly one row, for Oficina.
            var dadosMockados = EnumExtension.ObterOpcoesSelectDeEnum<TipoAtendimentoEnum>()
               .ConvertAll(x => new SelRegistroListaFixaModel
               {
                   codigo = x.Valor,
                   descricao = x.Descricao
               });

            return rota.SelRegistroDadosMocados(dadosMockados, new List<string> { "codigo", "descricao" }, rota);
        }

        public IList<ExtracaoDeDadosModel> ListaExtracaoDeDados(ExtracaoDeDadosRequest filtros)
        {
            // Contains tests the text for the substring "0", so a selection such as "0" or "1,0"
            // takes the workshop branch.
            if (filtros.TipoAtendimento.Contains(0.ToString()))
            {
                return ListaExtracaoDeDadosOficina(filtros);
            }

            return new List<ExtracaoDeDadosModel>();
        }
        
        public byte[] GerarExtracaoDeDados(ExtracaoDeDadosRequest filtros)
        {
            if (filtros.TipoAtendimento.Contains(0.ToString()))
            {
                return GerarExtracaoDeDadosOficina(filtros);
            }

            return Array.Empty<byte>();
        }

        /// <summary>
        /// Encodes the same text that scheduled jobs send by email and web service.
        /// </summary>
        private byte[] GerarExtracaoDeDadosOficina(ExtracaoDeDadosRequest filtros)
        {
            var retornoString = ProcessaDadosEmString(filtros);

            // UTF-8 encoding keeps non-ASCII characters, such as accented names or "Código",
            // so the file keeps its accents.
            return System.Text.Encoding.UTF8.GetBytes(retornoString);
        }

        /// <summary>
        /// Always builds workshop data: it calls ListaExtracaoDeDadosOficina directly, without
        /// checking TipoAtendimento. Scheduled runs depend on this.
        /// </summary>
        public string ProcessaDadosEmString(ExtracaoDeDadosRequest filtros)
        {
            var retorno = ListaExtracaoDeDadosOficina(filtros);

            // The header row comes first, with the same 16 columns, in the same order, as the data
            // rows built below.
            var linhas = new List<List<string>>
            {
                new List<string>()
                {
                    "FILIAL",
                    "ORCAMENTO",
                    "EMISSAO_ORC",
                    "EMISSAO_NF",
                    "VALOR_ORC",
                    "VENDEDOR",
                    "NOME_VENDEDOR",
                    "OPERADOR",
                    "COD_CLIENTE",
                    "NOME_CLIENTE",
                    "TP_PESSOA",
                    "PRIMEIRA_COMPRA",
                    "FIDELIDADE",
                    "SALDO GB+",
                    "TELEFONE",
                    "EMAIL"
                }
            };

            // The branch code is written as "Empresa.Revenda", for example "1.2". That is the same
            // form the Filiais filter uses. Dates use dd/MM/yyyy, and numbers use the current
            // culture's ToString.
            linhas.AddRange(retorno.Select(info => new List<string>
            {
                info.Empresa + "." + info.Revenda,
                info.Orcamento.ToString(),
                info.EmissaoOrcamento.ToString("dd/MM/yyyy"),
                info.EmissaoNf.ToString("dd/MM/yyyy"),
                info.ValorOrcamento.ToString(),
                info.Vendedor.ToString(),
                info.NomeVendedor,
                info.Operador,
                info.Cliente.ToString(),
                info.NomeCliente,
                info.TipoPessoa,
                info.PrimeiraCompra.ToString("dd/MM/yyyy"),
                info.Fidelidade,
                info.SaldoGb,
                (info.Telefone?.Length > 0 ? info.Telefone?.PadRight(15, ' ') : info.Telefone2?.Length > 0 ? info.Telefone2.PadRight(15, ' ') : "")
                + "-" + ((info.Telefone?.Length > 0 && info.Telefone2?.Length > 0) ? info.Telefone2 : ""),
                info.Email
            }).ToList());

            var csv = new StringBuilder();

            // Values are joined with ";" without quoting. AppendLine ends every line, the last one
            // too, with Environment.NewLine.
            linhas.ForEach(linha => csv.AppendLine(string.Join(";", linha)));

            return csv.ToString();
        }

        /// <summary>
        /// Gathers every missing or invalid filter into one ExceptionList, so all messages are
        /// reported together with status PreconditionFailed. DiasAnteriores must be at least 1
        /// because it sets the start of the date window.
        /// </summary>
        private void ValidarFiltrosExtracaoDeDadosOficina(ExtracaoDeDadosRequest filtros)
        {
            var exception = new ExceptionList();

            if (string.IsNullOrEmpty(filtros.Filiais))
            {
                exception.AddMessage("Filial não informada.");
            }

            if (string.IsNullOrEmpty(filtros.TipoAtendimento))
            {
                exception.AddMessage("Tipo de antendimento não informado.");
            }

            if (string.IsNullOrEmpty(filtros.Situacao))
            {
                exception.AddMessage("Situação não informada.");
            }

            if (filtros.DiasAnteriores <= 0)
            {
                exception.AddMessage("Dias anteriores não pode ser menor ou igual a zero.");
            }

            exception.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        #region Extração de dados de oficina

        /// <summary>
        /// dataProcessamento moves only the start of the date window. The end is always yesterday's
        /// date, taken from the clock.
        /// </summary>
        private IList<ExtracaoDeDadosModel> ListaExtracaoDeDadosOficina(ExtracaoDeDadosRequest filtros, DateTime? dataProcessamento = null)
        {
            ValidarFiltrosExtracaoDeDadosOficina(filtros);

            // Turns the Filiais text into an IN-style condition on OOS.EMPRESA and OOS.REVENDA.
            // Its parameter collection also holds every parameter added below, and that collection
            // is what goes to the query.
            var filliais = CNPUtils.GetSqlInClauseEmpresaRevenda(filtros.Filiais, "OOS.EMPRESA", "OOS.REVENDA");

            var sqlFiltros = $" Where ({filliais.Command}) ";

            // An empty Departamento adds no department filter, so every department is included.
            if (!string.IsNullOrEmpty(filtros.Departamento))
            {
                sqlFiltros += " and OA.DEPARTAMENTO in :Departamento";
                var departamentos = new List<string>() { filtros.Departamento };
                // A comma-separated list such as "1,4" becomes the array ["1","4"]. A single value
                // stays a one-item list. Dapper expands the array for "in :Departamento".
                if (filtros.Departamento.Contains(','))
                    departamentos = filtros.Departamento.Split(',').ToList();

                filliais.Parameter.TryAdd("Departamento", departamentos.ToArray());
            }

            // The situation condition comes from OfiAtendimentoModulo. It must be appended before
            // the date condition, because each fragment starts with its own "and".
            sqlFiltros += OfiAtendimentoModulo.FiltroSituacoes(filtros.Situacao, true);

            // FMC is a left join, but this WHERE condition drops any order with no matching
            // invoice movement, since a null date never satisfies BETWEEN.
            sqlFiltros += "  and FMC.DTA_ENTRADA_SAIDA BETWEEN :dataIni and :dataFim ";

            // DISTINCT removes duplicate rows from the joins. Operador, Fidelidade and SaldoGb
            // come back as empty strings: Operador is filled in afterwards and the other two stay
            // empty. ValorOrcamento adds parts and services, using 0 when either is missing. PRI
            // gives each client's first finalized ('F') movement of transaction type 'S'. FMC
            // keeps only the movement with the latest DTA_PROCESSAMENTO for the same branch,
            // contact and order type. PEC sums parts net of returned quantity and discounts,
            // excluding lines fully matched by a 'D' romaneio. SER sums services.
            var sql = $@" select DISTINCT OOS.EMPRESA as Empresa,
                                    OOS.REVENDA as Revenda,
                                    OOS.NRO_OS as Orcamento,
                                    OOS.DTA_EMISSAO as EmissaoOrcamento,
                                    FMC.DTA_ENTRADA_SAIDA as EmissaoNf,
                                    coalesce(PEC.Valtotal,0) + COALESCE (SER.Valtotal,0) as ValorOrcamento,
                                    FV.VENDEDOR as Vendedor,
                                    FV.NOME as NomeVendedor,
                                    '' as Operador,
                                    FC.CLIENTE as Cliente,
                                    FC.NOME as NomeCliente,
                                    case when FC.FISJUR = 'F'
	                                    then 'FISICA'
	                                    else 'JURIDICA'
                                    end as TipoPessoa,
                                    PRI.DTA_ENTRADA_SAIDA as PrimeiraCompra,
                                    '' as Fidelidade,
                                    '' as SaldoGb,
                                    case when FC.TELEFONE > 99
	                                    then CAST(FC.DDD_TELEFONE AS VARCHAR(3)) || CAST(FC.TELEFONE AS VARCHAR(10))
	                                    else CAST(FC.DDD_TELEFONE AS VARCHAR(2)) || CAST(FC.TELEFONE AS VARCHAR(10))
                                    end as Telefone,
                                    case when FC.DDD_CELULAR > 99
	                                    then CAST(FC.DDD_CELULAR AS VARCHAR(3)) || CAST(FC.CELULAR AS VARCHAR(10))
	                                    else CAST(FC.DDD_CELULAR AS VARCHAR(2)) || CAST(FC.CELULAR AS VARCHAR(10))
                                    end as Telefone2,
                                    FC.E_MAIL_CASA as Email
	                           from OFI_SOLICITACAO OS 
                              inner join OFI_ORDEM_SERVICO OOS on (OOS.EMPRESA = OS.EMPRESA and OOS.REVENDA = OS.REVENDA and OOS.CONTATO = OS.CONTATO) 
	                          inner join CAC_CONTATO CC on (CC.EMPRESA = OOS.EMPRESA and CC.REVENDA = OOS.REVENDA and CC.CONTATO = OOS.CONTATO)
	                          inner join FAT_VENDEDOR FV on (FV.EMPRESA = CC.EMPRESA and FV.REVENDA = CC.REVENDA and FV.USUARIO = CC.USUARIO_ENCAMINHADO)
	                          inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
	                          inner join OFI_ATENDIMENTO OA on (OA.EMPRESA = OOS.EMPRESA and OA.REVENDA = OOS.REVENDA and OA.CONTATO = OOS.CONTATO)
		                       left join (select FMC.CLIENTE,
		                                         min(FMC.DTA_ENTRADA_SAIDA) as DTA_ENTRADA_SAIDA
		                                    from FAT_MOVIMENTO_CAPA FMC 
                                           INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                                           WHERE FMC.STATUS = 'F'
                                             AND FTT.TIPO = 'S'
                                           group BY FMC.CLIENTE
		                                 )PRI on (PRI.CLIENTE = CC.CLIENTE)
		                       left join (select FMC2.DTA_ENTRADA_SAIDA, 
		                                         FMC2.TIPO_OS, 
		                                         FMC2.CONTATO, 
		                                         FMC2.EMPRESA, 
		                                         FMC2.REVENDA 
		                                    from FAT_MOVIMENTO_CAPA FMC2 
                                           INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO_TRANSACAO = FMC2.TIPO_TRANSACAO)
                                           WHERE FMC2.STATUS = 'F'
                                             AND FTT.TIPO = 'S'
		                                     AND FMC2.DTA_PROCESSAMENTO = (select max(FMC3.DTA_PROCESSAMENTO) 
		                                                                     from FAT_MOVIMENTO_CAPA FMC3 
                                                                            INNER JOIN FAT_TIPO_TRANSACAO FTT2 ON (FTT2.TIPO_TRANSACAO = FMC3.TIPO_TRANSACAO)
                                                                            WHERE FMC3.STATUS = 'F'
                                                                              AND FTT2.TIPO = 'S'
		                                                                      AND FMC3.EMPRESA = FMC2.EMPRESA 
		                                                                      and FMC3.REVENDA = FMC2.REVENDA 
		                                                                      and FMC3.CONTATO = FMC2.CONTATO 
		                                                                      and FMC3.TIPO_OS = FMC2.TIPO_OS) 
		                                 )FMC on (FMC.EMPRESA = OOS.EMPRESA and FMC.REVENDA = OOS.REVENDA and FMC.CONTATO = OOS.CONTATO and FMC.TIPO_OS = OS.TIPO_SERVICO_OS)
		                       left join (Select OPO.EMPRESA,
		                                         OPO.REVENDA,
		                                         OPO.NRO_OS,
	                                             sum(COALESCE((OPO.QUANTIDADE - coalesce(OPO.QTD_DEVOLVIDA, 0)) * OPO.VAL_UNITARIO - (coalesce(OPO.VAL_DESCONTO,0) - COALESCE(OPO.VAL_DESCONTO_FRANQUIA,0)),0)) ValTotal
                                            from OFI_PECA_OS OPO
                                           where OPO.QUANTIDADE - coalesce(OPO.QTD_DEVOLVIDA, 0) > 0
                                             AND NOT EXISTS (SELECT 1 FROM PEC_ROMANEIO PR
						                                      WHERE PR.NRO_OS = OPO.NRO_OS
							                                    AND PR.EMPRESA = OPO.EMPRESA
							                                    AND PR.REVENDA = OPO.REVENDA
							                                    AND PR.NRO_LANCAMENTO = OPO.NRO_LANCAMENTO
							                                    AND PR.DIRECAO = 'D'
								                                AND OPO.QUANTIDADE - PR.QUANTIDADE = 0)
								           group by OPO.EMPRESA,
		                                            OPO.REVENDA,
		                                            OPO.NRO_OS
		                                 ) PEC on ( PEC.EMPRESA = OOS.EMPRESA and PEC.REVENDA = OOS.REVENDA and PEC.NRO_OS = OOS.NRO_OS )
		                       left join (select SOS.EMPRESA,
		                                         SOS.REVENDA,
		                                         SOS.NRO_OS,
                                                 sum(COALESCE(SOS.QUANTIDADE * SOS.VAL_SERVICO - (coalesce(SOS.VAL_DESCONTO,0) - COALESCE(SOS.VAL_DESCONTO_FRANQUIA, 0)),0)) ValTotal
                                            from OFI_SERVICO_OS SOS
	                                       group by SOS.EMPRESA,
                                                    SOS.REVENDA,
	                                                SOS.NRO_OS
		                                 ) SER on(SER.EMPRESA = OOS.EMPRESA and SER.REVENDA = OOS.REVENDA and SER.NRO_OS = OOS.NRO_OS)
                                  " + sqlFiltros;

            // With a run on day 10 and DiasAnteriores = 3, dataIni is day 7 and dataFim is day 9,
            // both at midnight. TryAdd keeps any value already stored under the same key.
            filliais.Parameter.TryAdd("dataIni", (dataProcessamento ?? DateTime.Now).AddDays(-filtros.DiasAnteriores).Date);
            filliais.Parameter.TryAdd("dataFim", DateTime.Now.AddDays(-1).Date);
            var retorno = DbContext.ObterLista<ExtracaoDeDadosModel>(sql, filliais.Parameter);

            // Runs one mechanic query per row, so cost grows with the number of orders returned.
            retorno.ForEach(x =>
            {
                x.Operador = ObterOperadores(x.Empresa, x.Revenda, x.Orcamento);
            });

            return retorno;
        }

        /// <summary>
        /// Each mechanic name is padded to 36 characters and followed by "||". Two mechanics give
        /// 76 characters. An order with no mechanics gives an empty string.
        /// </summary>
        private string ObterOperadores(int empresa, int revenda, long nroOs)
        {
            string retorno = "";
            ObterNomeMecanicos(empresa, revenda, nroOs).ForEach(x =>
            {
                retorno += x.PadRight(36, ' ') + "||";
            });

            return retorno;
        }

        /// <summary>
        /// Links service lines to mechanics by branch and mechanic code, for one service order.
        /// Names are cast to 36 characters to match the padding in ObterOperadores, and DISTINCT
        /// lists a mechanic once even if they worked on several service lines.
        /// </summary>
        private List<string> ObterNomeMecanicos(int empresa, int revenda, long nroOs)
        {
            var sql = @"SELECT DISTINCT CAST(OFI1.NOME AS VARCHAR(36))
                          from OFI_SERVICO_OS OFI, OFI_MECANICO OFI1
                        WHERE OFI.EMPRESA = :empresa
	                        and OFI.REVENDA = :revenda
	                        and OFI.EMPRESA = OFI1.EMPRESA
	                        AND OFI.REVENDA = OFI1.REVENDA
	                        and OFI.NRO_OS = :nroOs 
	                        and OFI1.MECANICO = OFI.MECANICO ";

            return DbContext.ObterLista<string>(sql, new { empresa, revenda, nroOs });
        }

        #endregion

        #region Parte da Agendamento

        /// <summary>
        /// Descrição: Grava as configuracoes dos agendamentos da filial ativo para a Extração de Dados
        /// </summary>
        #region GravaConfiguracaoAgendamento 
        

            public string GravaConfiguracaoAgendamento(AgendamentoExtracaoDeDadosModel parametrosAgendamento, bool forcarAlteracaoDoMetodo)
            {
                // The model takes the filter set as JSON configuration and the message text as the
                // body. EnviaEmail later reads the body back for the subject and the email text.
                GerAgendamentoModel gerAgendamentoBaseModel = new(parametrosAgendamento);
                gerAgendamentoBaseModel.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
                gerAgendamentoBaseModel.SetCorpoMensagem(parametrosAgendamento.TextoParaCorpoDaMensagem);

                #region Trava para nao sobrescrever a rotina original 
                // Guards an existing job (one with a Contador) that was created for a different
                // action. Unless forcarAlteracaoDoMetodo is true, it throws with code 208 and a
                // yes/no dialog. The client can then resend with the flag set after the user
                // confirms.
                if (!forcarAlteracaoDoMetodo && parametrosAgendamento.Contador is not null)
                {
                    var botaoJaSalvo = agendamentoModulo.ObterBotao(-20300, parametrosAgendamento.Contador.Value);
                    if (!string.IsNullOrEmpty(botaoJaSalvo) && botaoJaSalvo != "ExecutaExtracaoDeDados")
                    {
                        var dialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao(
                            "Essa agenda originalmente executava outro processo. Você tem certeza que deseja atualizar o método a ser executado?");
                        throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialogo);
                    }
                }
                #endregion

                // Botao names ExecutaExtracaoDeDados in this class. Through nameof, Formulario
                // becomes "MelveLin.Application.CRM.Modulo.ExtracaoDeDadosModulo". Both replace
                // whatever the job held before.
                gerAgendamentoBaseModel.Botao = "ExecutaExtracaoDeDados";
                gerAgendamentoBaseModel.Formulario = $"{nameof(MelveLin)}.{nameof(Application)}.{nameof(CRM)}.Modulo.ExtracaoDeDadosModulo";
                // The same menu code used by ObterAgendamentos and
                // ObterConfiguracaoAgendaConsultaAtendimento, so saved jobs can be found again.
                gerAgendamentoBaseModel.Menu =  -20300;
                gerAgendamentoBaseModel.Panel = nameof(FiltroAgendamentoExtracaoDeDadosModel);

                return agendamentoModulo.GravaAgendamento(gerAgendamentoBaseModel);
            }
            #endregion

        /// <summary>
        /// Descrição: Listar os agendamentos da filial ativo para a Extração de Dados
        /// </summary>
        #region ObterAgendamentos 
        public List<AgendamentoExtracaoDeDadosModel> ObterAgendamentos()
        {
            // Lists every job stored under menu -20300 and wraps each one in the extract-specific
            // model. An empty source gives an empty list.
            var agendamentos = agendamentoModulo.ObterAgendamentos(-20300, null, null);

            var retorno = new List<AgendamentoExtracaoDeDadosModel>();

            foreach (var agendamento in agendamentos)
            {
                var model = new AgendamentoExtracaoDeDadosModel(agendamento);

                retorno.Add(model);
            }

            return retorno;
        }
        #endregion

        /// <summary>
        /// Descrição: obter as configuracoes dos agendamentos da filial ativo para a Extração de Dados
        /// </summary>
        #region ObterConfiguracaoAgendaConsultaAtendimento
        public AgendamentoExtracaoDeDadosModel ObterConfiguracaoAgendaConsultaAtendimento(int menu, int contador)
        {
            // Rejects any other menu code, so this method cannot load jobs that belong to other
            // features.
            if (menu != -20300)
                throw new BeltaroException("Método disponível somente para Extração de dados", $"Menu inválido: {menu}");

            var agenda = agendamentoModulo.ObterAgendamentos(menu, contador);
            if (agenda == null)
                throw new BeltaroException("Contador indisponível para Agendamento da Extração de dados", $"Contador inválido: {contador}");

            // Wraps only the first job returned for this menu and counter.
            return new AgendamentoExtracaoDeDadosModel(agenda[0]);
        }

        /// <summary>
        /// Order matters: the filters are loaded first, then the text is built (validation runs
        /// inside), then it is emailed, then it is posted. If the email fails, its exception stops
        /// the web service post. The return value is the CSV text itself.
        /// </summary>
        public string ExecutaExtracaoDeDados(int menu, int contador)
        {
            var agenda = ObterConfiguracaoAgendaConsultaAtendimento(menu, contador);

            var dados = ProcessaDadosEmString(agenda.ParametrosFiltro.Filtros);

            EnviaEmail(agenda, dados);

            EnviaWebService(agenda?.ParametrosFiltro?.WebService, dados);

            return dados;
        }
        #endregion

        /// <summary>
        /// An empty EmailDestino skips sending and returns a fixed message instead of throwing.
        /// </summary>
        public string EnviaEmail(AgendamentoExtracaoDeDadosModel agenda, string dados)
        {
            if (!string.IsNullOrEmpty(agenda.EmailDestino))
            {
                var gerRevendaModulo = new GerRevendaModulo();
                // When CorpoNoAssunto is 'S', the message text is used as the subject. Otherwise
                // the subject is "Extração de Dados".
                var assunto = agenda.CorpoNoAssunto == 'S' ? agenda.TextoParaCorpoDaMensagem : "Extração de Dados";

                // Attaches the CSV as UTF-8 bytes named ExtracaoDeDados.csv, with content type
                // application/csv.
                var corpo = gerRevendaModulo.EnviaEmail(agenda.Empresa, agenda.Revenda, agenda.EmailDestino, assunto, agenda.TextoParaCorpoDaMensagem, "ExtracaoDeDados.csv", false, Encoding.UTF8.GetBytes(dados), new ContentType("application", "csv"));

                // Success is judged only from the returned text. It must mention both the
                // destination address and "Email enviado", or a 503 exception is raised with that
                // text.
                if (!corpo.Contains(agenda.EmailDestino) || !corpo.Contains("Email enviado"))
                    throw new BeltaroException("Falha ao enviar o e-mail com a extração de dados", corpo, null, 503, agenda.TextoParaCorpoDaMensagem);

                return corpo;
            }

            return "Email não configurado.";
        }

        /// <summary>
        /// Url and UserKey are both required. When either is missing, retornaExcessao chooses
        /// between throwing and returning a message, and ExecutaExtracaoDeDados uses the
        /// non-throwing form.
        /// </summary>
        public string EnviaWebService(ExtracaoDeDadosWebServiceModel webService, string body, bool retornaExcessao = false)
        {
            if (!string.IsNullOrEmpty(webService?.Url) && !string.IsNullOrEmpty(webService?.UserKey))
            {
                var client = new RestClient(webService.Url);
                // A timeout of -1 lets the request wait without a limit. Because redirects are not
                // followed, a 3xx answer fails the OK check below.
                client.Timeout = -1;
                client.FollowRedirects = false;
                var request = new RestRequest(Method.POST);
                // The CSV is sent as the raw text/plain body, and the key goes in the X-USER-KEY
                // header.
                request.AddHeader("Content-Type", "text/plain");
                request.AddHeader("X-USER-KEY", webService.UserKey);
                request.AddParameter("text/plain", body, ParameterType.RequestBody);
                IRestResponse response = client.Execute(request);

                // Only 200 OK counts as success. Any other status, including a transport failure,
                // raises 503 with the response content and the sent body.
                if(response.StatusCode != HttpStatusCode.OK)
                    throw new BeltaroException($"Falha ao enviar arquivo via WebService - StatusCode [{response.StatusCode}] ErrorMessage [{response.ErrorMessage}].", response.Content, null, 503, body);


                return "Arquivo enviado com sucesso!";
            }

            if (retornaExcessao)
                throw new BeltaroParametrosRequestInvalidos("Parâmetros do WebService incompletos!");

            return "Parâmetros do WebService incompletos!";
        }

        public FiltroAgendamentoExtracaoDeDadosModel ObterFiltros(int empresa, int revenda, int usuario)
        {
            // Loads the user's saved defaults for FORMULARIO. When none exist, it builds a
            // starting filter set.
            var retorno = new GerDefault().ObterDefault<FiltroAgendamentoExtracaoDeDadosModel>(empresa, revenda, FORMULARIO, usuario, 0);
            if (retorno is null)
            {
                // The default covers only the given branch, all departments, one day back,
                // situation "3" and care type "0" (Oficina). Its empty web service settings make
                // EnviaWebService skip the post.
                retorno = new FiltroAgendamentoExtracaoDeDadosModel
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    Usuario = usuario,
                    Filtros = new ExtracaoDeDadosRequest
                    {
                        Filiais = $"{empresa}.{revenda}",
                        Departamento = "",
                        DiasAnteriores = 1,
                        Situacao = "3",
                        TipoAtendimento = "0"
                    },
                    WebService = new ExtracaoDeDadosWebServiceModel()
                    {
                        Url = "",
                        UserKey = ""
                    }
                };
            }

            return retorno;
        }

        #endregion
    }
}
