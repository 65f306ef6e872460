using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Faturamento
{
    /// <summary>
    /// Unlike the controller above, most actions here turn any failure into a 400 rather than using
    /// the shared exception mapper.
    /// </summary>
    [Route("Faturamento/Cadastros/CadastroCartaoPos")]
    [ApiController]
    public class FatCadastroPosController : ControllerBase
    {
        /// <summary>
        /// A new instance is made per request together with the controller, so no state carries
        /// over between calls.
        /// </summary>
        private FatCadastroPosModulo CadastroPOS = new FatCadastroPosModulo();

        /// <summary>
        /// Efetua a consulta inicial para obter lista de registros de Cadastro Maquininha a partir dos parámetros de empresa & revenda
        /// </summary>
        [HttpGet]
        [Route("ObterLista/{Empresa}/{Revenda}")]
        public ActionResult<List<CadastroMaquininhaModel>> Get(int Empresa, int Revenda)
        {
            try
            {
                // Listing is scoped to the branch given by Empresa and Revenda.
                List<CadastroMaquininhaModel> vQuery = CadastroPOS.GetCadCartaoPos(Empresa, Revenda);

                return Ok(vQuery);
            }
            catch (Exception exc)
            {
                // Any failure, server-side ones included, reaches the client as 400 with the raw
                // exception message as the body.
                return StatusCode(400, exc.Message);
            }
        }

        /// <summary>
        /// Efetua a consulta inicial para obter o GUID da sessão do POS Connect
        /// </summary>
        [HttpGet]
        [Route("ObterGuid")]
        public ActionResult<string> GetGuid()
        {
            try
            {
                // The GUID comes from the module on every call, and repeated calls are not
                // deduplicated here.
                return Ok(CadastroPOS.GeraGuid());
            }
            catch (Exception exc)
            {
                return StatusCode(400, exc.Message);
            }
        }

        /// <summary>
        /// Insere no banco de dados uma nova linha com os dados do CadastroCartaoPos
        /// </summary>
        /// <param name="cadCartaoPos">objeto de CadastroCartaoPos</param>
        [HttpPost]
        [Route("InserirCartaoPos")]
        public ActionResult Post(CadastroMaquininhaModel cadCartaoPos)
        {
            try
            {
                // The model goes straight to the module, so validation and key conflicts surface
                // only as exceptions.
                CadastroPOS.PostCadCartaoPos(cadCartaoPos);

                return Ok(string.Format("{0} inserido(a) com sucesso!", "Cadastro de Máquinas de Cartão POS"));
            }
            catch (Exception exception)
            {
                // The database connection singleton turns the exception into a list of user
                // messages, and that list becomes the 400 body.
                List<string> vMensagem = Conexao.GetInstance().RetornaMensagemUsuario(exception, "");

                return StatusCode(400, vMensagem);
            }

        }

        /// <summary>
        /// Altera no banco de dados a linha com os dados do CadastroCartaoPos
        /// </summary>
        /// <param name="cadCartaoPos">Objeto contendo as chaves e os parâmetros para alteração</param>
        /// <param name="IdPosAntigo">Identificador do POS antigo no registro que está sendo alterado</param>
        [HttpPut]
        [Route("AtualizarCartaoPos/{IdPosAntigo}")]
        public ActionResult<string> Put(CadastroMaquininhaModel cadCartaoPos, int IdPosAntigo)
        {
            try
            {
                // IdPosAntigo identifies the row before the edit, which lets the update change the
                // terminal id carried in cadCartaoPos.
                CadastroPOS.PutCadCartaoPos(cadCartaoPos, IdPosAntigo);

                return Ok(string.Format("{0} alterado com sucesso!", "Cadastro de Máquinas de Cartão POS"));
            }
            catch (Exception exception)
            {
                List<string> vMensagem = Conexao.GetInstance().RetornaMensagemUsuario(exception, "");

                return StatusCode(400, vMensagem);
            }
        }

        /// <summary>
        /// Deleta no banco de dados a linha com a chave passada pela rota
        /// </summary>
        /// <param name="Empresa">id da empresa da tabela do responsável</param>
        /// <param name="Revenda">id da revenda da tabela do responsável</param>
        /// <param name="IdPos">id da Máquina do registro</param>
        [HttpDelete]
        [Route("DeletarCartaoPos/{Empresa}/{Revenda}/{IdPos}")]
        public ActionResult Delete(int Empresa, int Revenda, int IdPos)
        {
            try
            {
                // The three route values together form the key of the row to delete.
                CadastroPOS.DeleteCadCartaoPos(Empresa, Revenda, IdPos);

                return Ok(string.Format("{0} excluído(s) com sucesso!", "Cadastro de Máquinas de Cartão POS"));
            }
            catch (Exception exception)
            {
                List<string> vMensagem = Conexao.GetInstance().RetornaMensagemUsuario(exception, "");

                return StatusCode(400, vMensagem);
            }

        }

        /// <summary>
        /// Select Registro de vendedores
        /// </summary>
        [HttpPost]
        [Route("SelRegistroVendedores")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVendedores(FatVendedorSelRegistro filtro)
        {
            try
            {
                // The literals give the column captions separated by ';' and a count of 2, one for
                // each caption. Keep them in step when adding a column.
                SelRegistro selRegistroBuscaVendedores = FatVendedorModulo.SelRegistroBuscaVendedor(filtro, true, "Cód.;Nome", 2);
                // The lookup is executed here before being returned, unlike the other SelRegistro
                // actions, which hand over the module result wrapped in Ok.
                selRegistroBuscaVendedores.execute();

                return selRegistroBuscaVendedores;
            }
            catch (Exception exception)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? StatusCodes.Status500InternalServerError,
                    objectResult.Value);
            }
        }

        /// <summary>
        /// Verifica se a revenda possui a flag para usar o POSConnect
        /// </summary>
        [HttpGet]
        [Route("UsaPosConnect/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> UsaPosConnect(int empresa, int revenda)
        {
            try
            {
                // The bool converts implicitly to ActionResult<bool>, so the response is 200 even
                // though the declared 200 type says SelRegistro.
                return new GerRevendaModulo().UsaPosConnect(empresa, revenda);
            }
            catch (Exception exception)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? StatusCodes.Status500InternalServerError,
                    objectResult.Value);
            }
        }
    }
}
