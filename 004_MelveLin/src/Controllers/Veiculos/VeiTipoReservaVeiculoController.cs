/*
 * Exposes reservation types, and the users allowed for each one, under the Cadastro route. Storage
 * is delegated to VeiTipoReservaModulo and user selection to SelRegistroBuscaUsuarioModulo. The
 * list GET copies rows of the first DataSet table into an array of models, while the write actions
 * pass body or route values to the module and report a fixed success text. Selection works in two
 * steps: one GET builds and executes a SelRegistro for an empresa and reservation type, and a POST
 * sends the chosen items back to be saved for that same pair. Errors in the write actions become a
 * 400 response.
 */
using MelveLin.Data;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.Modulos.Veiculo.Cadastro;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Controllers.Veiculos
{
    [Route("Cadastro")]
    [ApiController]
    public class VeiTipoReservaVeiculoController : ControllerBase
    {
        VeiTipoReservaModulo tipoReserva = new VeiTipoReservaModulo();

        /// <summary>
        /// Holds the DataSet loaded by the last Get call on this controller instance; only Get
        /// assigns it.
        /// </summary>
        public DataSet dataSet { get; private set; }

        [AcceptVerbs("GET")]
        [Route("TipoReserva/{Empresa}")]
        public VeiTipoReservaModel[] Get(int Empresa)
        {
            // Only Tables[0] is read, so an empty table yields an empty array. int.Parse throws if
            // EMPRESA or TIPO_RESERVA holds a non-numeric value, and DBNull gives an empty string,
            // which also throws. With no try block here, that exception leaves the action
            // unconverted.
            dataSet = tipoReserva.GetTipoReserva(Empresa);
            int totalRowsDataSet = dataSet.Tables[0].Rows.Count;
            VeiTipoReservaModel[] vendedores = new VeiTipoReservaModel[totalRowsDataSet];
            for (int i = 0; i < totalRowsDataSet; i++)
            {
                vendedores[i] = new VeiTipoReservaModel();
                vendedores[i].empresa = int.Parse(dataSet.Tables[0].Rows[i]["EMPRESA"].ToString());
                vendedores[i].tipoReserva = int.Parse(dataSet.Tables[0].Rows[i]["TIPO_RESERVA"].ToString());
                vendedores[i].desTipoReserva = dataSet.Tables[0].Rows[i]["DES_TIPO_RESERVA"].ToString();
            }

            return vendedores;
        }

        [AcceptVerbs("GET")]
        [Route("TipoReservaUsuarios/{Empresa}/{TipoReserva}")]
        public ActionResult<VeiTipoReservaUsuarios> GetUsuario(int Empresa, int TipoReserva)
        {
            List<VeiTipoReservaUsuarios> usuarios = tipoReserva.GetUsuarios(Empresa, TipoReserva);
            return Ok(usuarios);
        }

        [AcceptVerbs("GET")]
        [Route("SelRegistroTipoReservaBuscaUsuario/{Empresa}/{TipoReserva}")]
        public SelRegistro SelecionarVendedor(int Empresa, int TipoReserva)
        {
            SelRegistroBuscaUsuarioModulo busca = new SelRegistroBuscaUsuarioModulo(Empresa, TipoReserva);
            // The static builder returns a SelRegistro configured from busca. execute() is invoked
            // here, before the object is returned and serialized, so whatever it loads becomes
            // part of the response.
            SelRegistro sel = SelRegistroBuscaUsuarioModulo.SelRegistroBuscaUsuario(busca);
            sel.execute();
            return sel;
        }

        [AcceptVerbs("POST")]
        [Route("EnviarSelecionados")]
        public ActionResult PostEnviarSelecionados([FromBody] VeiTipoReservaSelecionados selecionados)
        {
            try
            {
                // A fresh module for the posted Empresa and TipoReserva receives the Selecionados
                // list. Any failure returns 400 with the exception message prefixed by "Bad
                // Request: ", not the Conexao message used by the other write actions.
                SelRegistroBuscaUsuarioModulo busca = new SelRegistroBuscaUsuarioModulo(selecionados.Empresa, selecionados.TipoReserva);
                busca.PostGravaSelecionados(selecionados.Selecionados);
                return Ok("Permissão de acesso atualizado!");
            }
            catch (System.Exception e)
            {
                return StatusCode(400, "Bad Request: " + e.Message);
            }
        }

        [AcceptVerbs("POST")]
        [Route("TipoReserva")]
        public ActionResult<VeiTipoReservaModel> Post(VeiTipoReservaModel tReserva)
        {

            try
            {

                tipoReserva.Post(tReserva.empresa,
                            tReserva.tipoReserva,
                            tReserva.desTipoReserva.CharToString());

                return Ok(string.Format("{0} inserido(a) com sucesso!", "Tipo de Reserva"));
            }
            catch (System.Exception e)
            {
                // Conexao.GetInstance().RetornaMensagemUsuario turns the exception into the
                // user-facing message, and every failure is reported as 400 regardless of its
                // cause.
                var errorMessageList = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, errorMessageList);
            }
        }

        [AcceptVerbs("POST")]
        [Route("TipoReservaUsuarios")]
        public ActionResult PostUsuarios(VeiTipoReservaUsuario tReserva)
        {

            try
            {
                tipoReserva.PostUsuarios(tReserva.empresa, tReserva.tipoReserva, tReserva.usuarios);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Usuario da Reserva"));
            }
            catch (System.Exception e)
            {
                var errorMessageList = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, errorMessageList);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("TipoReserva/{TipoReservaOriginal}")]
        public ActionResult<VeiTipoReservaModel> Put(VeiTipoReservaModel tReserva, int TipoReservaOriginal)
        {
            try
            {
                // TipoReservaOriginal from the route goes first and identifies the stored record.
                // The body supplies empresa, the type number and the description passed to the
                // module.
                tipoReserva.Put(TipoReservaOriginal,
                    tReserva.empresa,
                                tReserva.tipoReserva,
                                tReserva.desTipoReserva.CharToString());

                return Ok(string.Format("{0} alterado com sucesso!", "Tipo de Reserva"));
            }
            catch (System.Exception e)
            {
                var errorMessageList = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, errorMessageList);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("TipoReserva/{Empresa}/{TipoReserva}")]
        public ActionResult<VeiTipoReservaModel> Delete(int Empresa, int TipoReserva)
        {
            try
            {
                tipoReserva.Delete(Empresa, TipoReserva);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Tipo de Reserva"));
            }
            catch (System.Exception e)
            {
                var errorMessageList = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, errorMessageList);
            }

        }
    }
}
