using MelveLin.CRM.Modulo;
using MelveLin.Data;
using MelveLin.DTO.Models.CRM;
using MelveLin.Infra;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.CRM.Cadastros
{
    /// <summary>
    /// Classe responsável por todas as requisições do controller de Texto CacCarta.
    /// </summary>
    [ApiController, Route("CRMPlus/Cadastro/CartasMalaDireta")]
    public class CacTextoCartaController : ControllerBase
    {
        //Instancia o módulo de CacTextoCarta.

        private CacTextoCartaModulo TextoCarta = new CacTextoCartaModulo();
        /// <summary>
        /// Instance field used to build the 404 body; a new controller per request keeps it from
        /// carrying messages across requests.
        /// </summary>
        private List<string> Mensagem = new List<string>();


        /// <summary>
        /// Query responsável pelo GET de CacTextoCarta.
        /// </summary>
        [AcceptVerbs("GET"), Route("ObterTextoCarta/{Empresa}")]
        public ActionResult<CacTextoCartaModel> Get(int Empresa)
        {
            try
            {
                // Returns every letter text of the company; an exception yields a 400 with only
                // its message.
                List<CacTextoCartaModel> texto = TextoCarta.GetTextoCarta(Empresa);
                return Ok(texto);
            }
            //Caso dê algum problema o código retorna 400.
            catch (Exception e)
            {
               return StatusCode(400, e.Message);
            }
        }

        /// <summary>
        /// Query responsável pelo POST de CacTextoCarta.
        /// </summary>
        [AcceptVerbs("POST"), Route("AdicionarTextoCarta")]
        public ActionResult Post(CacTextoCartaModel texto)
        {
            try
            {
                TextoCarta.PostTextoCarta(texto);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Carta para Mala Direta"));
            }
            //Caso dê algum problema o código retorna 400.
            catch (Exception e)
            {
                List<string> messageList = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, messageList);
            }
        }

        /// <summary>
        /// Query responsável pelo PUT de CacTextoCarta.
        /// </summary>
        [AcceptVerbs("PUT"), Route("AlterarTextoCarta/{CodigoTextoAntigo}")]
        public ActionResult Put(CacTextoCartaModel texto, int CodigoTextoAntigo)
        {
            //Verifica se o identificador do registro existe no banco.
            if (TextoCarta.VerificaBanco(texto.Empresa, CodigoTextoAntigo))
            {
                //Caso dê certo o código retorna 200.
                try
                {
                    // The old code from the route picks the row and the company comes from the
                    // body, so the model can carry a new code for it.
                    TextoCarta.PutTextoCarta(texto, CodigoTextoAntigo);
                    return Ok(string.Format("{0} alterado com sucesso!", "Carta para Mala Direta"));
                }
                //Caso dê algum problema retorna 400.
                catch (Exception e)
                {
                    List<string> messageList = Conexao.GetInstance().RetornaMensagemUsuario(e);
                    return StatusCode(400, messageList);
                }
            }
            //Caso não ache o registro no banco, retorna 404.
            else
            {
                // The 404 body is a two-item list with an empty first entry, matching the shape of
                // the user message list returned on errors.
                Mensagem.Add("");
                Mensagem.Add($"Não foi encontrado o código {CodigoTextoAntigo} para alterá-lo.");
                return StatusCode(404, Mensagem);
            }
        }

        /// <summary>
        /// Query responsável pelo Delete de CacTextoCarta.
        /// </summary>
        [AcceptVerbs("DELETE"), Route("DeletarTextoCarta/{Empresa}/{CodigoTexto}")]
        public ActionResult Deletar(int Empresa, int CodigoTexto)
        {
            //Verifica se o identificador do registro existe.
            if (TextoCarta.VerificaBanco(Empresa, CodigoTexto))
            {
                //Caso dê certo o código retorna 200.
                try
                {
                    TextoCarta.DeleteTextoCarta(Empresa, CodigoTexto);
                    return Ok(string.Format("{0} excluído(s) com sucesso!", "Carta para Mala Direta"));
                }
                //Caso dê algum problema retorna 400.
                catch (Exception e)
                {
                    List<string> messageList = Conexao.GetInstance().RetornaMensagemUsuario(e);
                    return StatusCode(400, messageList);
                }
            }
            //Caso não ache o registro no banco, retorna 404.
            else
            {
                // Same two-item shape as in the update path, with the empty entry placed first.
                Mensagem.Add("");
                Mensagem.Add($"Não foi encontrado o código {CodigoTexto} para excluí-lo.");
                return StatusCode(404, Mensagem);
            }
        }
    }
}
