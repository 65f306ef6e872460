/*
 * Drives the stock classification: starting a reclassification run, reporting its status,
 * classifying one item, producing the report, checking incorporated items and computing the ideal
 * stock index. Each action builds its own ToyDemandaSemanaModulo, ToyDataSemanaModulo,
 * ToyParametroModulo or LogClassificacaoEstoqueModulo from the Empresa and Revenda in the URL, so
 * no module is shared between requests. Actions that need a week range first call
 * RetornaPeriodoSemanas and stop with its msgErro when temErro is set. Failures become 400
 * responses whose warning text includes the exception message.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.Selrozo.ClassificacaoEstoque
{
    [Route(rota)]
    [ApiController]
    public class ToyClassificacaoEstoqueController : ControllerBase
    {
        /// <summary>
        /// Filled by GetMensagemRecomendacao. As an instance field, its contents last only as long
        /// as this controller object.
        /// </summary>
        private readonly List<string> Mensagem = new List<string>();
        /// <summary>
        /// It is a const so it can serve both as the route attribute and as the argument passed to
        /// the modules in PostClassificaEstoque, which keeps the two identical.
        /// </summary>
        private const string rota = "Fabrica/Selrozo/ClassificacaoEstoque/ClassificacaoEstoque";

        [Route("ObterMensagemRecomendacao")]
        [AcceptVerbs("GET")]
        public ActionResult GetMensagemRecomendacao()
        {
            // The list starts with an empty string, so for a new controller the response array has
            // three entries and the first is blank.
            Mensagem.Add("");
            Mensagem.Add("Recomendação Selrozo!!!");
            Mensagem.Add("Certifique que os parâmetros de Tempo de Entrega(LT), Estoque de Segurança para oscilações no Tempo de Entrega(SSlt) do Fornecedor e Estoque de Segurança para Classe Subclasse, estão sendo atualizados semanalmente.");
            return Ok(Mensagem);
        }


        [Route("ClassificaEstoque/{Empresa}/{Revenda}/{Usuario}/{ExecForcada}")]
        [AcceptVerbs("POST")]
        public ActionResult PostClassificaEstoque(int Empresa, int Revenda, int Usuario, string ExecForcada = "N")
        {
            // Unlike the read actions, this passes rota, the caller's Usuario and true to the
            // module.
            ToyDemandaSemanaModulo dmanSemMod = new ToyDemandaSemanaModulo(Empresa, Revenda, ToyClassificacaoEstoqueController.rota, Usuario, true);
            LogClassificacaoEstoqueModulo logClaEst = new LogClassificacaoEstoqueModulo(Empresa, Revenda, ToyClassificacaoEstoqueController.rota, Usuario);
            try
            {
                // Only the exact value "N" runs the status check. "S", "n" or any other text skips
                // it and starts a run even if one is in progress.
                if (ExecForcada == "N")
                {
                    StatusClassificacaoEstoque status = new StatusClassificacaoEstoque();
                    status = logClaEst.RetornaStatusClassificacaoEstoque();

                    // While the logged run is not concluido, the request returns 200 with the
                    // trimmed current stage, e.g. "Classificação em andamento. Etapa: X", and no
                    // new run starts.
                    if (status.concluido == false)
                    {
                        return Ok("Classificação em andamento. Etapa: " + status.mensagem.Trim());
                    }
                }
                
                // Wait blocks the request until the task finishes, so the "iniciada" reply is sent
                // only after the run ends. A failure inside the task arrives as an
                // AggregateException, whose Message goes into the warning below.
                dmanSemMod.ReclassificaEstoque().Wait();

                return Ok("Classificação iniciada");
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Erro ao iniciar a Classificação do Estoque. Erro: " + e.Message));
            }
            
        }

        [Route("ObterStatusClassificacaoEstoque/{Empresa}/{Revenda}/{Usuario}")]
        [AcceptVerbs("GET")]
        public ActionResult<StatusClassificacaoEstoque> GetStatusClassificacaoEstoque(int Empresa, int Revenda, int Usuario)
        {
            LogClassificacaoEstoqueModulo logClaEst = new LogClassificacaoEstoqueModulo(Empresa, Revenda, ToyClassificacaoEstoqueController.rota, Usuario);
            try
            {
                StatusClassificacaoEstoque status = logClaEst.RetornaStatusClassificacaoEstoque();
                // The status is wrapped in an anonymous object, so the body carries it under a
                // status property rather than at the top level.
                return Ok(new { status });
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Erro ao obter o status da Classificação do Estoque. Erro: " + e.Message));
            }

        }

        [Route("ObterClassificacaoMediaMensalItemEstoque/{Empresa}/{Revenda}/{ItemEstoque}")]
        [AcceptVerbs("GET")]
        public ActionResult<ItemClasseEstoqueIdealMediaMensal> GetClassificaMediaMensalItemEstoque(int Empresa, int Revenda, int ItemEstoque)
        {
            try
            {
                ToyDemandaSemanaModulo dmanSemMod = new ToyDemandaSemanaModulo(Empresa, Revenda, "", 0, false);

                ToyDataSemanaModulo dataSemMod = new ToyDataSemanaModulo();
                ToyParametroModulo paramModul = new ToyParametroModulo(Empresa, Revenda);

                // 24 is passed in the slot that the ObterPeriodoSemanas endpoint fills from
                // QuantidadeSemanas. The same call appears in the report and incorporated-item
                // actions.
                PeriodoSemanas periodoSem = dataSemMod.RetornaPeriodoSemanas(Empresa, Revenda, 24, true);

                if (periodoSem.temErro)
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning(periodoSem.msgErro));
                }

                int idFornecedor = paramModul.RetornaFornecedorPecasFabrica();

                // A returned 0 is treated as a missing factory parts supplier and stops the
                // request before classification.
                if (idFornecedor == 0)
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Falta o Fornecedor de Peças (Fabrica) nos parametros"));
                }

                ItemClasseEstoqueIdealMediaMensal classificaItem = dmanSemMod.RetornaClassificacaoItem(ItemEstoque, periodoSem, idFornecedor, false);

                return Ok(classificaItem);
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Erro ao obter classifição e media mensal do item. Erro: " + e.Message));
            }

        }


        [Route("ObterRelatorioClassificacaoEstoque/{Empresa}/{Revenda}/{anoSemana}")]
        [AcceptVerbs("GET")]
        public object ObterRelatorioClassificacaoEstoque(int Empresa, int Revenda, int anoSemana = 0)
        {
            try
            {
                ToyDataSemanaModulo dataSemMod = new ToyDataSemanaModulo();
                PeriodoSemanas periodoSem = dataSemMod.RetornaPeriodoSemanas(Empresa, Revenda, 24, true);

                // The module is created before the period error check, so it is built even when
                // the request then fails.
                ToyDemandaSemanaModulo dmanSemMod = new ToyDemandaSemanaModulo(Empresa, Revenda, "", 0, false);

                if (periodoSem.temErro)
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning(periodoSem.msgErro));
                }

                // A week of 0 means the latest week: anoSemana becomes periodoSem.semanaFim from
                // the period lookup.
                if(anoSemana == 0)
                {
                    anoSemana = periodoSem.semanaFim;                    
                }

                // Only dataIni, the second out value, is used, and the report is selected by that
                // date.
                dataSemMod.RetornaDtIniFimDaSemana(anoSemana, out var dataFim, out var dataIni);

                var relatorio = dmanSemMod.RetornaRelatorioClassificacaoEstoque(dataIni);

                if (relatorio == null)
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Não foi possível encontrar o Relatório"));
                }

                // The return type is object, so either an error result or the report itself is
                // returned and serialized as is.
                return relatorio;
                            

            }catch(Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e, ""));
            }
        }

        [Route("VerificaItemEstoqueIncorporado/{Empresa}/{Revenda}/{ItemEstoque}/{apenasDemanda}")]
        [AcceptVerbs("GET")]
        public ActionResult GetVerificaItemEstoqueIncorporado(int Empresa, int Revenda, int ItemEstoque, string apenasDemanda = "N")
        {
            try
            {
                ToyDemandaSemanaModulo dmanSemMod = new ToyDemandaSemanaModulo(Empresa, Revenda, "", 0, false);
                ToyDataSemanaModulo dataSemMod = new ToyDataSemanaModulo();

                PeriodoSemanas periodoSem = dataSemMod.RetornaPeriodoSemanas(Empresa, Revenda, 24, true);

                if (periodoSem.temErro)
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning(periodoSem.msgErro));
                }
                // Only "S" turns on apenasDmdBool. Any other text, including "s", counts as false.
                bool apenasDmdBool = apenasDemanda == "S" ? true : false;

                // The bool answer is turned into "S" or "N" and sent as an itemIncorp property.
                string itemIncorp = dmanSemMod.ItemIncorporado(ItemEstoque, apenasDmdBool) ? "S" : "N";

                return Ok(new { itemIncorp });
            }
            catch(Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Erro ao verificar Item Incorporado. Erro: " + e.Message));
            }
            
        }

        [Route("ObterPeriodoSemanas/{Empresa}/{Revenda}/{QuantidadeSemanas}")]
        [AcceptVerbs("GET")]
        public ActionResult<PeriodoSemanas> ObterPeriodoSemanas(int Empresa, int Revenda, int QuantidadeSemanas)
        {
            try
            {
                ToyDataSemanaModulo dataSemMod = new ToyDataSemanaModulo();

                // Unlike the other actions, the period is returned as is even when temErro is set,
                // which leaves the caller to read msgErro.
                PeriodoSemanas periodoSem = dataSemMod.RetornaPeriodoSemanas(Empresa, Revenda, QuantidadeSemanas, true);

                return Ok(periodoSem);
            }
            catch(Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Erro ao obter Período Semanas. Erro: " + e.Message));
            }
        }

        [Route("ObterIndiceEstoqueIdeal/{Empresa}/{Revenda}/{Fornecedor}/{ItemEstoque}/{ClasseSubClasse}/{ClasseEspecial}")]
        [AcceptVerbs("GET")]
        public ActionResult ObterIndiceEstoqueIdeal(int Empresa, int Revenda, int Fornecedor, int ItemEstoque, string ClasseSubClasse, string ClasseEspecial = "")
        {
            try
            {
                // No week period is fetched here. The index depends only on the item, supplier and
                // classes passed in the URL.
                ToyDemandaSemanaModulo dmanSemMod = new ToyDemandaSemanaModulo(Empresa, Revenda, "", 0, false);

                double indiceEstoqueIdeal = dmanSemMod.RetornaIndiceEstoqueIdeal(ItemEstoque, Fornecedor, ClasseSubClasse, ClasseEspecial);


                return Ok(new { indiceEstoqueIdeal });
            }
            catch(Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Erro ao obter Índice Estoque Ideal. Erro: " + e.Message));
            }
        }
    }
}
