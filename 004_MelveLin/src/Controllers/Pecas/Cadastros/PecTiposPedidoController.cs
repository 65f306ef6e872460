/*
 * Handles order types under Pecas/Cadastro/TiposPedido, mapping each verb to one call on
 * PecTiposPedidoModulo. Get reads the first table of a DataSet and copies the TIPO and DES_TIPO
 * columns into an array of models. Post, Put and Delete send plain values to the module and answer
 * with a fixed text; when they fail, Conexao builds a list of user messages that is always
 * returned with status 400.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.DTO.Models.Pecas;


namespace MelveLin.Controllers.Pecas.Cadastros
{
    [ApiController]
    [Route("Pecas/Cadastro")]
    public class PecTiposPedidoController : ControllerBase
    {
        /// <summary>
        /// Instance field replaced on each Get call, so it only ever holds the latest result of
        /// this controller instance.
        /// </summary>
        DataSet dataSet = new DataSet();
        private PecTiposPedidoModulo tiposPedido = new PecTiposPedidoModulo();

        [HttpGet]
        [Route("TiposPedido")]
        public PecTiposPedidoModels[] Get()
        {

            // The module's first table must exist and have TIPO and DES_TIPO columns, or the reads
            // below throw.
            dataSet = tiposPedido.Get();
            // The array is sized to the row count up front, so each row fills exactly one slot;
            // zero rows gives an empty array.
            PecTiposPedidoModels[] lIds = new PecTiposPedidoModels[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                lIds[i] = new PecTiposPedidoModels();
                // TIPO goes through its text form, so a null value becomes an empty string and
                // int.Parse throws; Get has no catch, so that exception leaves the action
                // unhandled.
                lIds[i].tipo = int.Parse(dataSet.Tables[0].Rows[i]["TIPO"].ToString());                
                lIds[i].desTipo = dataSet.Tables[0].Rows[i]["DES_TIPO"].ToString();
            }

            return lIds;
        }

        [HttpPost]
        [Route("TiposPedido")]
        public ActionResult Post(PecTiposPedidoModels tPedidos)
        {
            try
            {
                tiposPedido.Post(tPedidos.tipo, tPedidos.desTipo);

                return Ok(string.Format("{0} inserido(a) com sucesso!", "Tipo de pedido"));
            }
            catch (Exception ex)
            {
                // Any failure, whatever its cause, is turned into a list of user messages and sent
                // as 400, not 500.
                List<string> ListaErro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, ListaErro);
            }
        }

        [HttpPut]
        [Route("TiposPedido/{TipoOriginal}")]
        public ActionResult Put(PecTiposPedidoModels tPedidos, int TipoOriginal)
        {
            try
            {
                // TipoOriginal from the route picks the row and tPedidos.tipo is its new code, so
                // the key can change: PUT TiposPedido/5 with tipo 7 sends (5, 7, description).
                tiposPedido.Put(TipoOriginal, tPedidos.tipo, tPedidos.desTipo);

                return Ok(string.Format("{0} alterado com sucesso!", "Tipo de pedido"));
            }
            catch (Exception ex)
            {
                List<string> ListaErro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, ListaErro);
            }
        }

        [HttpDelete]
        [Route("TiposPedido/{Tipo}")]
        public ActionResult Delete(int Tipo)
        {
            try
            {
                // The route's Tipo value is the only input; the reply does not say whether a row
                // was found.
                tiposPedido.Delete(Tipo);

                return Ok(string.Format("{0} excluído(s) com sucesso!", "Tipo de pedido"));
            }
            catch (Exception ex)
            {
                List<string> ListaErro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, ListaErro);
            }
        }
    }
}
