/*
 * Reads and writes the FAT activity of a customer record for the delivery-information step of the
 * proposal flow. The reads return the scheduled-contact date stored on FAT, or the latest activity
 * of a given type. The write checks the new date against the EMP activity and the state of the
 * linked proposal, then posts a pending FAT activity. Every action catches all exceptions and
 * answers 400 with the message, so the validation texts reach the client as plain strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Parcerias;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Parcerias.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.Extensions;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;

namespace MelveLin.Controllers.CRM.Cadastros
{
    [Route("FluxoAtendimento/DadosProposta/InformacoesEntrega")]
    [ApiController]
    public class CacAtividadeController : ControllerBase
    {
        /// <summary>
        /// Lives as long as the controller instance. GravarDataContatoAgendado builds its own
        /// module for the lookups but posts through this one.
        /// </summary>
        private readonly CacAtividadeModulo modulo = new CacAtividadeModulo();

        [HttpGet]
        [Route("ObterDataContatoAgendado/{Empresa}/{Revenda}/{Contato}/{Ficha}")]
        public ActionResult<DateTime?> ObterDataContatoAgendado(int Empresa, int Revenda, long Contato, long Ficha)
        {
            try
            {
                DateTime? dataPrevisaoFaturamento = null;
                CacAtividadeModel modeloAtividade = new CacAtividadeModel();
                modeloAtividade.Empresa = Empresa;
                modeloAtividade.Revenda = Revenda;
                modeloAtividade.Contato = Contato;
                modeloAtividade.Ficha = Ficha;
                modeloAtividade.Atividade = "FAT";

                // Only the first row is read. A DBNull column gives an empty string through
                // ToString, so no rows or an empty date both leave the result null. A non-empty
                // value is parsed by Convert.ToDateTime under the current culture.
                DataTable dtAtividade = modulo.GetCacAtividade(modeloAtividade);
                if (dtAtividade.Rows.Count > 0 && !String.IsNullOrEmpty(dtAtividade.Rows[0]["DTA_CONTATO_AGENDADO"].ToString()))
                {
                    dataPrevisaoFaturamento = Convert.ToDateTime(dtAtividade.Rows[0]["DTA_CONTATO_AGENDADO"].ToString());
                }

                return Ok(dataPrevisaoFaturamento);
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }

        /// <summary>
        /// Grava a Data do Proximo Contato na Atividade de Faturamento
        /// </summary>
        [HttpPost]
        [Route("GravarDataContatoAgendado")]
        public ActionResult GravarDataContatoAgendado(AgendarProximoPassoModel gravarDataContatoAgendado)
        {
            try
            {
                var cacAtividadeModulo = new CacAtividadeModulo();

                // The activity code is passed already wrapped in single quotes, the same form
                // ObterUltimaAtividade builds from its route value.
                var registroCacAtividade = cacAtividadeModulo.GetCacAtividade(gravarDataContatoAgendado.Empresa,
                gravarDataContatoAgendado.Revenda,
                gravarDataContatoAgendado.Ficha,
                "'EMP'");

                if (registroCacAtividade != null)
                {
                    // GetValueOrDefault turns a missing date into DateTime.MinValue. So when the
                    // EMP activity is pending and has no date, any non-null new date is greater
                    // and is refused, while a missing new date always passes this check.
                    if (gravarDataContatoAgendado.DtaContatoAgendado.GetValueOrDefault() > registroCacAtividade.DtaContatoAgendado.GetValueOrDefault() && registroCacAtividade.Status == "P")
                    {
                        throw new Exception("Previsão de Faturamento não pode ser maior que a data de Previsão de Emplacamento.");
                    }
                }

                VeiPropostaModulo propostaModulo = new VeiPropostaModulo();
                // The proposal is looked up by Contato, while the activity checks below use Ficha.
                // When the lookup gives 0 or less, every proposal rule is skipped and the date is
                // written.
                int propostaId = propostaModulo.ObterPropostaFicha(gravarDataContatoAgendado.Empresa, gravarDataContatoAgendado.Revenda, gravarDataContatoAgendado.Contato);

                if (propostaId > 0)
                {

                    string situacaoProposta = propostaModulo.VeiPropostaSituacao(gravarDataContatoAgendado.Empresa,
                                                                                 gravarDataContatoAgendado.Revenda,
                                                                                 propostaId);

                    // This test runs before the situation test and for every situation, so a match
                    // refuses the update even for situations outside 7, 8 and 9.
                    if (cacAtividadeModulo.ExisteAtividadeNaFichaSemCancelamento(gravarDataContatoAgendado.Empresa, gravarDataContatoAgendado.Revenda, gravarDataContatoAgendado.Ficha, "BFT", "R", "CBF"))
                    {
                        throw new Exception("Proposta faturada, não pode atualizar Previsão de Faturamento.");
                    }

                    // Within the 7|8|9 group, situation 8 is always refused. Situations 7 and 9
                    // are refused only when a pending FAT activity already exists on the record.
                    if (situacaoProposta.Match("7|8|9", RegexOptions.IgnoreCase).Success)
                    {
                        if (situacaoProposta == "8")
                        {
                            throw new Exception("Proposta Rejeitada, não pode gravar Previsão de Faturamento.");
                        }

                        if (cacAtividadeModulo.ExisteAtividadeNaFicha(gravarDataContatoAgendado.Empresa, gravarDataContatoAgendado.Revenda, gravarDataContatoAgendado.Ficha, "FAT", "P"))
                        {
                            throw new Exception("Proposta com Nota Fiscal, não pode atualizar Previsão de Faturamento.");
                        }
                    }
                }
                
                // Builds a pending FAT record stamped with the current local time and with
                // Integrado set to N. ObterDataContatoAgendado reads the date back through the
                // same FAT code.
                var registroAtividade = new CacAtividadeModel()
                {
                    Empresa = gravarDataContatoAgendado.Empresa,
                    Revenda = gravarDataContatoAgendado.Revenda,
                    Contato = gravarDataContatoAgendado.Contato,
                    Ficha = gravarDataContatoAgendado.Ficha,
                    Atividade = "FAT",
                    Status = "P",
                    DtaAtividade = DateTime.Now,
                    DtaContatoAgendado = gravarDataContatoAgendado.DtaContatoAgendado,
                    Integrado = "N",
                };

                modulo.PostCacAtividade(registroAtividade);

                return Ok();
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }

        [HttpGet]
        [Route("ObterUltimaAtividade/{Empresa}/{Revenda}/{Ficha}/{TipoAtividade}")]
        public ActionResult<CacAtividadeModel> ObterUltimaAtividade(int Empresa, int Revenda, long Ficha, string TipoAtividade)
        {
            try
            {
                // Single quotes in the route value are doubled before the value is wrapped, so A'B
                // is passed as 'A''B' and stays one quoted literal.
                var registroCacAtividade = new CacAtividadeModulo().GetCacAtividade(Empresa,
                Revenda,
                Ficha,
                $"'{TipoAtividade?.Replace("'", "''")}'");

                return Ok(registroCacAtividade);
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }
    }
}
