/*
 * Returns the importable field list for an import process, choosing which model type to pass to
 * the module's generic ObterListaCamposProcesso from the process value in the route.
 */
using MelveLin.DTO.Models.ImportacaoArquivo;
using MelveLin.Modulos.ImportacaoArquivos;
using MelveLin.Utils;
using MelveLin.Utils.ImportacaoArquivos;
using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas
{
    public partial class ImportacaoArquivoController
    {
        [AcceptVerbs("GET")]
        [Route("Cadastro/ObterListaCamposProcesso/{processo}")]
        [ProducesResponseType(200, Type = typeof(List<CamposProcessoResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<CamposProcessoResult>> ObterListaCamposProcesso(ProcessoImportacao processo)
        {
            try
            {
                // Only ListaDePreco and ListaPrecoMaquinas have a model type here; any other value
                // reaches default and gets an empty 400.
                switch (processo)
                {
                    case ProcessoImportacao.ListaDePreco:
                        {
                            return Ok(importacaoArquivoModulo.ObterListaCamposProcesso<ListaDePreco>());
                        }
                    case ProcessoImportacao.ListaPrecoMaquinas:
                        {
                            return Ok(importacaoArquivoModulo.ObterListaCamposProcesso<ListaDePrecoMaquinas>());
                        }
                    default:
                        {
                            return BadRequest();
                        }


                }
            }
            catch (Exception e)
            {
                // Exceptions become a 400 carrying Conexao's user messages instead of going
                // through ExceptionManager, so this action never returns the declared 500.
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }
    }
}
