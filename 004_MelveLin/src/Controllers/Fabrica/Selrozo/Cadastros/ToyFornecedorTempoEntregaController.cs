/*
 * Serves HTTP endpoints that read, insert, change and delete supplier delivery-time records,
 * compute and save a delivery-time calculation list, and export that list to a spreadsheet. Every
 * action hands the work to the single ToyFornecedorTempoEntregaModulo instance held in a field,
 * and the controller only adds guard rules before the write calls. Those guards depend on
 * VerificaFornecedorMontadora. For a montadora supplier, a new row must carry zero values and an
 * edit may not change the stored values. The permission endpoint relaxes the edit rule for users
 * granted function 825, and deletion is always refused. Failures come back as 400 responses, built
 * by Conexao either from the caught exception or from a warning text.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Excel;
using MelveLin.Utils.Extensions;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.Selrozo.Cadastros
{
    [Route("Fabrica/Selrozo/Cadastro/FornecedorTempoEntrega")]
    [ApiController]
    public class ToyFornecedorTempoEntregaController : ControllerBase
    {

        /// <summary>
        /// By default, ASP.NET Core creates a new controller for each request, so each request gets
        /// its own module instance and no state is shared between requests through this field.
        /// </summary>
        private readonly ToyFornecedorTempoEntregaModulo FornecedorTempoEntrega = new ToyFornecedorTempoEntregaModulo();

        [Route("ObterFornecedorTempoEntrega/{Empresa}/{Revenda}")]
        [HttpGet]
        public ActionResult<List<ToyFornecedorTempoEntregaDetalheModel>> Get(int Empresa, int Revenda)
        {
            try
            {
                List<ToyFornecedorTempoEntregaDetalheModel> select = FornecedorTempoEntrega.GetToyFornecedorTempoEntrega(Empresa, Revenda);
                return Ok(select);
            }
            catch (Exception ex)
            {
                // Any exception from the module is turned into a 400 response carrying the
                // user-facing message that Conexao derives from it.
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex));
            }
        }

        [Route("AdicionarFornecedorTempoEntrega")]
        [HttpPost]
        public ActionResult Post(ToyFornecedorTempoEntregaModel fornecedorTempoEntrega)
        {
            if (FornecedorTempoEntrega.VerificaFornecedorMontadora(fornecedorTempoEntrega.empresa, fornecedorTempoEntrega.revenda, fornecedorTempoEntrega.fornecedor))
            {
                // A montadora supplier may only be inserted when both values are zero. For
                // example, tempoEntrega 0 with estoqueSegurancaTe 3 is rejected here, while 0 and
                // 0 falls through to the insert. Suppliers that are not montadora skip this rule
                // entirely.
                if (fornecedorTempoEntrega.tempoEntrega != 0 || fornecedorTempoEntrega.estoqueSegurancaTe != 0)
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning($"Esse fornecedor é montadora. Tempo de Entrega e Estoque de Seguranca devem ser 0, por determinação da Selrozo."));
                }
            }
            try
            {
                FornecedorTempoEntrega.PostToyFornecedorTempoEntrega(fornecedorTempoEntrega);
                return Ok("Fornecedor Tempo de Entrega inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex));
            }
        }

        [Route("AlterarFornecedorTempoEntrega/{FornecedorAntigo}")]
        [HttpPut]
        public ActionResult Put(ToyFornecedorTempoEntregaModel fornecedorTempoEntrega, int FornecedorAntigo)
        {
            // The row to change is located by FornecedorAntigo from the route, not by the
            // fornecedor in the body. Both are handed to PutToyFornecedorTempoEntrega, so the
            // body's supplier code may differ from the old one.
            if (FornecedorTempoEntrega.VerificaBanco(fornecedorTempoEntrega.empresa, fornecedorTempoEntrega.revenda, FornecedorAntigo))
            {
                // The montadora test uses the supplier code from the body, while the previous
                // values below are read with the old code.
                if (FornecedorTempoEntrega.VerificaFornecedorMontadora(fornecedorTempoEntrega.empresa, fornecedorTempoEntrega.revenda, fornecedorTempoEntrega.fornecedor))
                {
                    // TE and ES receive the delivery time and safety stock currently stored for
                    // the row being replaced.
                    FornecedorTempoEntrega.RetornaTempoEntregaEstoqueSegurancaAnterior(fornecedorTempoEntrega.empresa, fornecedorTempoEntrega.revenda, FornecedorAntigo, out double TE, out double ES);
                    // The body values are cast to double and compared with IsEqual. The edit is
                    // refused if either value differs. For example, with stored TE 4 and ES 2, a
                    // body of 4 and 2 passes, while 5 and 2 is rejected.
                    if (!(((double)fornecedorTempoEntrega.tempoEntrega).IsEqual(TE) && ((double)fornecedorTempoEntrega.estoqueSegurancaTe).IsEqual(ES)))
                    {
                        return BadRequest(Conexao.GetInstance().RetornaMensagemWarning($"Esse fornecedor é montadora. Tempo de Entrega e Estoque de Seguranca não podem ser alterados, por determinação da Selrozo. Utiliza a opção de calculo"));
                    }
                }
                try
                {
                    FornecedorTempoEntrega.PutToyFornecedorTempoEntrega(fornecedorTempoEntrega, FornecedorAntigo);
                    return Ok("Fornecedor Tempo de Entrega alterado com sucesso!");
                }
                catch (Exception ex)
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex));
                }
            }
            else
            {
                // When VerificaBanco finds no row for the old code, nothing is written and the
                // warning names that code.
                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning($"Não foi encontrado o código {FornecedorAntigo} para alterá-lo."));
            }
        }

        /// <summary>
        /// Follows the same flow as Put, except that a changed value on a montadora supplier is
        /// accepted when usuario holds permission function 825. Unchanged values, or suppliers that
        /// are not montadora, never reach the permission check.
        /// </summary>
        [Route("AlterarFornecedorTempoEntregaPermissao/{fornecedorAntigo}/{usuario}")]
        [HttpPut]
        public ActionResult PutFornecedorTempoEntrega(ToyFornecedorTempoEntregaModel fornecedorTempoEntrega, int fornecedorAntigo, int usuario)
        {
            FuncoesGerais fGerais = new FuncoesGerais();
            if (FornecedorTempoEntrega.VerificaBanco(fornecedorTempoEntrega.empresa, fornecedorTempoEntrega.revenda, fornecedorAntigo))
            {
                if (FornecedorTempoEntrega.VerificaFornecedorMontadora(fornecedorTempoEntrega.empresa, fornecedorTempoEntrega.revenda, fornecedorTempoEntrega.fornecedor))
                {
                    FornecedorTempoEntrega.RetornaTempoEntregaEstoqueSegurancaAnterior(fornecedorTempoEntrega.empresa, fornecedorTempoEntrega.revenda, fornecedorAntigo, out double TE, out double ES);
                    if (!(((double)fornecedorTempoEntrega.tempoEntrega).IsEqual(TE) && ((double)fornecedorTempoEntrega.estoqueSegurancaTe).IsEqual(ES)))
                    {
                        // PermissaoFuncao is consulted only after a change to a montadora's values
                        // has been detected, so ordinary edits do not depend on the user's
                        // permissions.
                        if (!fGerais.PermissaoFuncao(usuario, 825))
                        {
                            return BadRequest(Conexao.GetInstance().RetornaMensagemWarning($"Usuário não tem permissão para alterar o LT e S/LT (825)"));
                        }
                    }
                }
                try
                {
                    FornecedorTempoEntrega.PutToyFornecedorTempoEntrega(fornecedorTempoEntrega, fornecedorAntigo);
                    return Ok("Fornecedor Tempo de Entrega alterado com sucesso!");
                }
                catch (Exception ex)
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex));
                }
            }
            else
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning($"Não foi encontrado o código {fornecedorAntigo} para alterá-lo."));
            }
        }

        [Route("DeletarFornecedorTempoEntrega/{Empresa}/{Revenda}/{Fornecedor}")]
        [HttpDelete]
        public ActionResult Deletar(int Empresa, int Revenda, int Fornecedor)
        {
            // The montadora refusal comes before the existence check, so a montadora supplier gets
            // this warning even when it has no delivery-time row.
            if (FornecedorTempoEntrega.VerificaFornecedorMontadora(Empresa, Revenda, Fornecedor))
            {

                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning($"Esse fornecedor é montadora. A exclusão não é permitida, por determinação da Selrozo."));
            }

            // Only an existing row is deleted; otherwise the warning names the supplier code that
            // was not found.
            if (FornecedorTempoEntrega.VerificaBanco(Empresa, Revenda, Fornecedor))
            {
                try
                {
                    FornecedorTempoEntrega.DeleteToyFornecedorTempoEntrega(Empresa, Revenda, Fornecedor);
                    return Ok("Fornecedor Tempo de Entrega excluído(s) com sucesso!");
                }
                catch (Exception ex)
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex));
                }
            }
            else
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemWarning($"Não foi encontrado o código {Fornecedor} para excluí-lo."));
            }
        }

        [Route("ObterListaCalculoTempoEntrega/{Empresa}/{Revenda}/{Fornecedor}")]
        [HttpGet]
        public ActionResult<FornecedorTempoEntrega> GetListaCalculoTempoEntrega(int Empresa, int Revenda, int Fornecedor)
        {
            try
            {
                // The week period is built from fixed arguments. When the module reports temErro,
                // its msgErro is returned as a warning and no list is computed.
                PeriodoSemanas periodoSemanas = new ToyDataSemanaModulo().RetornaPeriodoSemanas(Empresa, Revenda, 24, true);
                if (periodoSemanas.temErro)
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning(periodoSemanas.msgErro));
                }
                // The computed period is passed into the list calculation, so the list always
                // covers the span that RetornaPeriodoSemanas produced.
                List<FornecedorTempoEntrega> listaFornecedorTempoEntrega = FornecedorTempoEntrega.RetornaListaFornecedorTempoEntrega(Empresa, Revenda, Fornecedor, periodoSemanas);
                // The list is wrapped in an object under a data property rather than returned
                // bare, unlike the plain Get endpoint.
                return Ok(new
                {
                    data = listaFornecedorTempoEntrega
                });
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex));
            }
        }

        [Route("AtualizaTempoEntrega/{Empresa}/{Revenda}/{Fornecedor}")]
        [HttpPut]
        public ActionResult AtualizaTempoEntrega(int Empresa, int Revenda, int Fornecedor, [FromBody] List<FornecedorTempoEntrega> ListaFornecedorTempoEntrega)
        {
            try
            {
                // The whole list from the request body is handed to the module in one call for
                // this supplier. The controller applies no montadora checks on this path.
                FornecedorTempoEntrega.AtualizaFornecedorTempoEntrega(Empresa, Revenda, Fornecedor, ListaFornecedorTempoEntrega);
                return Ok("Estoque de segurança alterado com sucesso!");
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex));
            }
        }

        [Route("GerarPlanilha/{TipoGeracao}")]
        [HttpPost]
        public ActionResult<RetornaPlanilhaExcel> GerarPalnilha(string TipoGeracao, [FromBody] List<FornecedorTempoEntrega> ListaFornecedorTempoEntrega)
        {
            try
            {
                // The spreadsheet is produced only when a template registered under the
                // ToyFornecedorTempoEntrega name exists. If it is missing, the warning cites that
                // name and table.
                if (new ToyArquivoTemplateModulo().VerificarArquivo(ToyTemplate.ToyFornecedorTempoEntrega.ToString()))
                {
                    // TipoGeracao is passed through unchanged. The result is wrapped under data in
                    // the same way as the calculation list.
                    RetornaPlanilhaExcel planilha = FornecedorTempoEntrega.GeraPlanilhaExcel(ListaFornecedorTempoEntrega, TipoGeracao);
                    return Ok(new
                    {
                        data = planilha
                    });
                }
                else
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning($"Não foi encontrado o template {ToyTemplate.ToyFornecedorTempoEntrega.ToString()} (toy_arquivo_template)."));
                }
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex));
            }
        }

        [Route("SelecionaListaFornecedor")]
        [HttpPost]
        public SelRegistro SelecionarFornecedor()
        {
            // The selection register for suppliers is executed here, before it is returned as the
            // response body.
            SelRegistro selRegistro = FatClienteSelRegistroModulo.SelRegistroFornecedor("");
            selRegistro.execute();
            return selRegistro;
        }

    }
}
