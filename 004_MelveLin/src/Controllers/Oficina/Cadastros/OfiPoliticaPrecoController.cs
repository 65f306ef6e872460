/*
 * Serves the price-policy screen. The create, read, update and delete actions pass data to an
 * OfiPoliticaPrecoModulo field and are keyed by company, dealership and policy code.
 * ObterInputVisiveis uses the dealership's brand, TipoMarca and PPS parameter to report whether a
 * price field shows and what its label is. Update and delete confirm with VerificaBanco that the
 * policy exists before writing and answer 400 if it does not. Those actions report failures as 400
 * with Conexao's user message, while the SelRegistro endpoint lets ExceptionManager set the
 * status, defaulting to 500.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina.Cadastros
{
    [Route("Oficina/Cadastros/MntPoliticaPreco")]
    [ApiController]
    public class OfiPoliticaPrecoController : ControllerBase
    {
        readonly OfiPoliticaPrecoModulo modulo = new OfiPoliticaPrecoModulo();

        /// <summary>
        /// Decides whether the PPS price field is shown and what label it gets. Both VW and VALVIVIA
        /// need UtilizaPPS for the dealership; VW also needs TipoMarca "A". In every other case
        /// usaPPS stays false and the label stays empty.
        /// </summary>
        [HttpGet("ObterInputVisiveis/{Empresa}/{Revenda}")]
        public ActionResult ObterInputVisiveis(int Empresa, int Revenda)
        {
            try
            {
                // These defaults mean a successful call always returns both keys, even when no
                // branch below changes them.
                var usaPPS = false;
                var textoPPS = "";

                // Marca and TipoMarca are read once from the dealership and compared below with
                // exact, case-sensitive string equality.
                var gerRevendaModulo = new GerRevendaModulo(Empresa, Revenda);
                var marca = gerRevendaModulo.Marca;
                var tipoMarca = gerRevendaModulo.TipoMarca;
                var gerParametroPPSModulo = new GerParametroPPSModulo();

                // The brand is checked before UtilizaPPS, so the PPS parameter is read only for VW
                // and VALVIVIA.
                if (marca == "VW" || marca == "VALVIVIA")
                {
                    // UtilizaPPS receives the same company and dealership as the route. For
                    // example, with the brand that also needs TipoMarca, UtilizaPPS true but
                    // TipoMarca "B" still ends with usaPPS false and textoPPS "".
                    if (gerParametroPPSModulo.UtilizaPPS(Empresa, Revenda))
                    {
                        // This inner brand test chooses the label; an VALVIVIA dealership needs no
                        // TipoMarca check.
                        if (marca == "VW")
                        {
                            if (tipoMarca == "A")
                            {
                                usaPPS = true;
                                textoPPS = "Preço Site Teltara PPSO";
                            }
                        }
                        else if (marca == "VALVIVIA")
                        {
                            usaPPS = true;
                            textoPPS = "Preço Site Valvivia PPSO";
                        }
                    }
                }

                // The client reads these two keys: usaPPS decides visibility and textoPPS supplies
                // the label text.
                return Ok(new
                {
                    usaPPS = usaPPS,
                    textoPPS = textoPPS
                });
            }
            catch (Exception ex)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, msg);
            }
        }

        [HttpGet("GetPoliticaPreco/{Empresa}/{Revenda}")]
        public ActionResult GetPoliticaPreco(int Empresa, int Revenda)
        {
            try
            {
                // Whatever GetOfiPoliticaPreco returns for the company/dealership pair becomes the
                // 200 body unchanged.
                return Ok(modulo.GetOfiPoliticaPreco(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, msg);
            }
        }

        [HttpPost("PostPoliticaPreco")]
        public ActionResult PostPoliticaPreco(OfiPoliticaPrecoModel model)
        {
            try
            {
                modulo.PostOfiPoliticaPreco(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Manutenção da Política de Preço"));
            }
            catch (Exception ex)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, msg);
            }
        }

        [HttpPut("PutPoliticaPreco/{PoliticaPreco}")]
        public ActionResult PutPoliticaPreco(OfiPoliticaPrecoModel model, int PoliticaPreco)
        {
            // Update takes Empresa and Revenda from the posted model but the policy code from the
            // route. That route code is both checked here and passed to PutOfiPoliticaPreco as the
            // record to change.
            if (!modulo.VerificaBanco(model.Empresa, model.Revenda, PoliticaPreco))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {PoliticaPreco}");
            }

            try
            {
                modulo.PutOfiPoliticaPreco(model, PoliticaPreco);
                return Ok(string.Format("{0} alterado com sucesso!", "Manutenção da Política de Preço"));
            }
            catch (Exception ex)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, msg);
            }
        }

        [HttpDelete("DeletePoliticaPreco/{Empresa}/{Revenda}/{PoliticaPreco}")]
        public ActionResult DeletePoliticaPreco(int Empresa, int Revenda, int PoliticaPreco)
        {
            // Delete takes all three keys from the route. An unknown policy returns 400 and
            // DeleteOfiPoliticaPreco is not called.
            if (!modulo.VerificaBanco(Empresa, Revenda, PoliticaPreco))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {PoliticaPreco}");
            }
            try
            {
                modulo.DeleteOfiPoliticaPreco(Empresa, Revenda, PoliticaPreco);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Manutenção da Política de Preço"));
            }
            catch (Exception ex)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, msg);
            }
        }

        /// <summary>
        /// Retorna o modelo para utilização do SelRegistro para OfiPoliticaPreco (Tela manutenção da politica preco)
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        /// <response code="200">SelRegistro</response>
        /// <response code="500">BeltaroExceptionModel</response>
        [HttpPost]
        [Route("ObterSelRegistroOfiPoliticaPreco")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> ObterSelRegistroOfiPoliticaPreco(OfiPoliticaPrecoSelRegistro filtro)
        {
            try
            {
                var sp = new OfiPoliticaPrecoModulo();
                // The SelRegistro from SelRegistroOfiPoliticaPreco is serialized as returned.
                // Unlike SelRegistroSelecaoId in the labor controller, execute() is not called on
                // it here.
                return Ok(sp.SelRegistroOfiPoliticaPreco(filtro, 0, true));
            }
            catch (Exception ex)
            {
                // The status comes from RetornaMensagemDeErro, and 500 is used when it sets none.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

    }
}
