/*
 * Exposes vehicle filter records under the Cadastro route for listing, inserting, updating and
 * deleting. Each action passes its route or body values to one shared VeiFiltroVeiculoModulo
 * instance. The GET action copies the first table of the returned DataSet, row by row, into model
 * objects. The write actions return a fixed Portuguese success text, or a 400 carrying the message
 * Conexao builds for the user when any exception occurs.
 */
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.Modulos.Veiculo.Cadastro;
using MelveLin.Utils;
using MelveLin.Utils.Geral;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Data;

namespace MelveLin.Controllers.Veiculos
{
    [ApiController]
    [Route("Cadastro")]
    public class VeiFiltroVeiculoController : ControllerBase
    {
        /// <summary>
        /// Created with the controller, so every action of one controller instance works through
        /// this same module object.
        /// </summary>
        private VeiFiltroVeiculoModulo filtroModulo = new VeiFiltroVeiculoModulo();

        /// <summary>
        /// Holds the DataSet from the latest GET on this instance, and only this class can assign
        /// it.
        /// </summary>
        public DataSet dataSet { get; private set; }

        [Route("FiltroVeiculo/{Empresa}")]
        [AcceptVerbs("GET")]
        public VeiFiltroVeiculoModels[] GetFiltroVeiculo(int Empresa)
        {
            dataSet = filtroModulo.GetFiltros(Empresa);
            // The array is sized to the first table's row count, so an empty result gives an empty
            // array rather than null.
            VeiFiltroVeiculoModels[] filtros = new VeiFiltroVeiculoModels[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                filtros[i] = new VeiFiltroVeiculoModels();
                // Columns are read as text and then parsed, so any value whose text is not an
                // integer makes int.Parse throw and the whole call fails.
                filtros[i].empresa = int.Parse(dataSet.Tables[0].Rows[i]["EMPRESA"].ToString());
                filtros[i].codigo = int.Parse(dataSet.Tables[0].Rows[i]["CODIGO"].ToString());
                filtros[i].descricao = dataSet.Tables[0].Rows[i]["DESCRICAO"].ToString();
            }

            return filtros;
        }

        [Route("FiltroVeiculo")]
        [AcceptVerbs("POST")]
        public ActionResult Post([FromBody] VeiFiltroVeiculoModels filtro)
        {
            try
            {

                // The numbers are boxed to object before they reach the module, and descricao goes
                // through GeralUtils.CharToString first.
                filtroModulo.PostFiltros((object)filtro.empresa,
                                            (object)filtro.codigo,
                                            GeralUtils.CharToString((object)filtro.descricao));

                return Ok(string.Format("{0} inserido(a) com sucesso!", "Filtro Veículo"));
            }
            catch (Exception E)
            {
                var Message = Conexao.GetInstance().RetornaMensagemUsuario(E, "");
                return StatusCode(400, Message);
            }
        }

        [Route("FiltroVeiculo/{CodigoOriginal}")]
        [AcceptVerbs("PUT")]
        public ActionResult Put([FromBody] VeiFiltroVeiculoModels filtro, int CodigoOriginal)
        {
            try
            {
                // The route value CodigoOriginal is passed ahead of the body's empresa and codigo,
                // so PUT Cadastro/FiltroVeiculo/7 sends 7 first.
                filtroModulo.PutFiltros(CodigoOriginal,
                                        (object)filtro.empresa,
                                        (object)filtro.codigo,
                                        GeralUtils.CharToString((object)filtro.descricao));

                return Ok(string.Format("{0} alterado com sucesso!", "Filtro Veículo"));
            }
            catch (Exception E)
            {
                var Message = Conexao.GetInstance().RetornaMensagemUsuario(E, "");
                return StatusCode(400, Message);
            }
        }

        [Route("FiltroVeiculo/{empresa}/{codigo}")]
        [AcceptVerbs("DELETE")]
        public ActionResult ExcluirFiltro(int empresa, int codigo)
        {
            try
            {
                // Both keys come from the route, so DELETE Cadastro/FiltroVeiculo/1/12 gives
                // empresa 1 and codigo 12.
                filtroModulo.Delete(empresa, codigo);

                return Ok(string.Format("{0} excluído(s) com sucesso!", "Filtro Veículo"));
            }
            catch (Exception E)
            {
                var Message = Conexao.GetInstance().RetornaMensagemUsuario(E, "");
                return StatusCode(400, Message);
            }
        }
    }
}
