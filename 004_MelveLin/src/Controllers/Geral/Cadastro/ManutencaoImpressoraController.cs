/*
 * Serves HTTP endpoints that read, list, create, update and delete printer maintenance records
 * keyed by empresa, revenda and impressora. Each GET asks ManutencaoImpressoraModulo for a DataSet
 * and reads only its first table. It copies each row, column by column, into a model array of the
 * same length, so an empty table gives an empty array. POST and PUT pass the body's fields to the
 * module, converting most of them through GeralUtils first. DELETE is the only action that catches
 * exceptions and turns them into a 400 response.
 */
using MelveLin.DTO.Models.Geral.Cadastro;
using MelveLin.Modulos;
using MelveLin.Utils.Geral;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Net;

namespace MelveLin.Controllers.Geral.Cadastro
{
    [Route("Cadastro")]
    [ApiController]
    public class ManutencaoImpressoraController : ControllerBase
    {
        /// <summary>
        /// Created with each controller instance and shared by every action; no other state is kept
        /// between calls.
        /// </summary>
        private ManutencaoImpressoraModulo impressora = new ManutencaoImpressoraModulo();

        [Route("ManutencaoImpressora/{Empresa}/{Revenda}/{Impressora}")]
        [HttpGet]
        public ManutencaoImpressoraModels[] GetManutencaoEstados(int Empresa, int Revenda, int Impressora)
        {
            // Serves as the out target for both TryParse calls; after a failed parse its value is
            // never read, because the ternary picks null instead.
            var countable = 0;
            var dataSet = impressora.GetImpressora(Empresa, Revenda, Impressora);
            var listaManutencaoImpressoraModels = new ManutencaoImpressoraModels[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                listaManutencaoImpressoraModels[i] = new ManutencaoImpressoraModels();
                // int.Parse throws on empty or non-numeric text, and a DBNull column's ToString
                // gives an empty string, so a null key column fails the whole request.
                listaManutencaoImpressoraModels[i].empresa = int.Parse(dataSet.Tables[0].Rows[i]["EMPRESA"].ToString());
                listaManutencaoImpressoraModels[i].revenda = int.Parse(dataSet.Tables[0].Rows[i]["REVENDA"].ToString());
                listaManutencaoImpressoraModels[i].impressora = int.Parse(dataSet.Tables[0].Rows[i]["IMPRESSORA"].ToString());
                listaManutencaoImpressoraModels[i].descricaoImpressora = dataSet.Tables[0].Rows[i]["DES_IMPRESSORA"].ToString();
                // Only the command is upper-cased, so "abc" is returned as "ABC"; the other text
                // columns come back as read.
                listaManutencaoImpressoraModels[i].comando = dataSet.Tables[0].Rows[i]["COMANDO"].ToString().ToUpper();
                listaManutencaoImpressoraModels[i].impressoraEtiqueta = dataSet.Tables[0].Rows[i]["IMPRESSORA_ETIQUETA"].ToString();
                listaManutencaoImpressoraModels[i].comandoCorte = dataSet.Tables[0].Rows[i]["COMANDO_CORTE"].ToString();
                // A failed parse, such as the empty string from DBNull, yields null rather than 0,
                // so a client can tell a missing value from zero; "3" yields 3.
                listaManutencaoImpressoraModels[i].numeroViasRomaneio = Int32.TryParse(dataSet.Tables[0].Rows[i]["NRO_VIAS_ROMANEIO"].ToString(), out countable) == true ? countable : (int?)null;
                listaManutencaoImpressoraModels[i].portaComunicacao = dataSet.Tables[0].Rows[i]["PORTA_COMUNICACAO"].ToString();
                // Follows the same null-on-failure rule as the number of copies.
                listaManutencaoImpressoraModels[i].qualidadeImpressora = Int32.TryParse(dataSet.Tables[0].Rows[i]["QUALIDADE_IMPRESSAO"].ToString(), out countable) == true ? countable : (int?)null;
            }

            return listaManutencaoImpressoraModels;
        }

        [Route("ManutencaoImpressoraLista/{Empresa}/{Revenda}")]
        [HttpGet]
        public ListaImpressoras[] GetListaEstados(int Empresa, int Revenda)
        {
            var dataSet = impressora.GetListaImpressora(Empresa, Revenda);
            var listaManutencaoLista = new ListaImpressoras[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                listaManutencaoLista[i] = new ListaImpressoras();
                // The list view copies only the id and the description; as above, an empty id
                // column makes int.Parse throw.
                listaManutencaoLista[i].impressora = int.Parse(dataSet.Tables[0].Rows[i]["IMPRESSORA"].ToString());
                listaManutencaoLista[i].descricaoImpressora = dataSet.Tables[0].Rows[i]["DES_IMPRESSORA"].ToString();
            }

            return listaManutencaoLista;
        }

        [Route("ManutencaoImpressora")]
        [HttpPost]
        public void PostManutencaoImpressora([FromBody] ManutencaoImpressoraModels manutencaoImpressoraModels)
        {
            // Keys and description go to the module unchanged, while the optional text and number
            // fields go through GeralUtils conversions first.
            impressora.PostImpressora(manutencaoImpressoraModels.empresa,
                                      manutencaoImpressoraModels.revenda,
                                      manutencaoImpressoraModels.impressora,
                                      manutencaoImpressoraModels.descricaoImpressora,
                                      GeralUtils.CharToString(manutencaoImpressoraModels.comando),
                                      GeralUtils.CharToString(manutencaoImpressoraModels.impressoraEtiqueta),
                                      GeralUtils.CharToString(manutencaoImpressoraModels.comandoCorte),
                                      GeralUtils.NumberToString(manutencaoImpressoraModels.numeroViasRomaneio),
                                      GeralUtils.CharToString(manutencaoImpressoraModels.portaComunicacao),
                                      GeralUtils.NumberToString(manutencaoImpressoraModels.qualidadeImpressora));
        }

        [Route("ManutencaoImpressora")]
        [HttpPut]
        public void PutManutencaoImpressora([FromBody] ManutencaoImpressoraModels manutencaoImpressoraModels)
        {
            // Passes the same arguments in the same order as the POST, differing only in the
            // module method called.
            impressora.PutImpressora(manutencaoImpressoraModels.empresa,
                                      manutencaoImpressoraModels.revenda,
                                      manutencaoImpressoraModels.impressora,
                                      manutencaoImpressoraModels.descricaoImpressora,
                                      GeralUtils.CharToString(manutencaoImpressoraModels.comando),
                                      GeralUtils.CharToString(manutencaoImpressoraModels.impressoraEtiqueta),
                                      GeralUtils.CharToString(manutencaoImpressoraModels.comandoCorte),
                                      GeralUtils.NumberToString(manutencaoImpressoraModels.numeroViasRomaneio),
                                      GeralUtils.CharToString(manutencaoImpressoraModels.portaComunicacao),
                                      GeralUtils.NumberToString(manutencaoImpressoraModels.qualidadeImpressora));
        }

        /// <summary>
        /// The {Impressora} segment binds to impressoraid through the FromRoute name, while Empresa
        /// and Revenda bind to the lower-case parameters by case-insensitive name.
        /// </summary>
        [Route("ManutencaoImpressoraDeletar/{Empresa}/{Revenda}/{Impressora}")]
        [HttpDelete]
        public ActionResult DeleteImpressora(int empresa, int revenda, [FromRoute(Name = "Impressora")] int impressoraid)
        {
            try
            {
                // The module takes the printer id first and then empresa and revenda, an order
                // unlike the other module calls here.
                impressora.DeleteImpressora(impressoraid, empresa, revenda);
                return Ok();
            }
            catch (Exception ex)
            {
                // Any failure yields status 400 with the exception message as the body, while
                // success returns 200 with no content.
                return StatusCode((int)System.Net.HttpStatusCode.BadRequest, ex.Message);
            }
        }
    }
}
