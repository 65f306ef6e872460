/*
 * Exposes list, read, create, update and delete operations for assistance records by delegating to
 * ScaCadAssistanceModulo. An optional transaction is passed straight through, except on the
 * filtered listing. Creation adds two checks before the insert: that the client is not already
 * registered, and the date fields. Updates check only the dates.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Classe campo ScaCadAssistanceService.
    /// Data: 20/03/2017.
    /// Mapa: CANDG_983. 
    /// Criação classe.
    /// </summary>
    public class ScaCadAssistanceService
    {
        /// <summary>
        /// Every method of this service goes through this module instance, which is created
        /// together with the service.
        /// </summary>
        private ScaCadAssistanceModulo bdModulo = new ScaCadAssistanceModulo();

        public List<ScaCadAssistanceModel> ObterListaScaCadAssistance(System.Data.IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaCadAssistance(transaction: transaction);
        }
        
        public ScaCadAssistanceModel ObterRegistroScaCadAssistance(ScaCadAssistanceBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaCadAssistance(identificadorRegistro, transaction: transaction);
        }

        public string CriaRegistroScaCadAssistance(ScaCadAssistanceModel registro, System.Data.IDbTransaction transaction = null)
        {
            // The client check runs first, so a client that is already registered is rejected with
            // a RecursoConflitante error before the dates are checked or the insert is attempted.
            ValidaClienteCadastradoScaCadAssistance(registro.IdCliente);
            CNPUtils.ValidarDatas(registro.DtaAlteracao, registro.DtaAtualizaScania, registro.DtaInativacao, registro.DtaValidade);
            return bdModulo.CriaRegistroScaCadAssistance(registro, transaction: transaction);
        }
        
        public string AlteraRegistroScaCadAssistance(ScaCadAssistanceModel registro, ScaCadAssistanceBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
        {
            // Unlike creation, no client-uniqueness check runs on update. Only the four dates are
            // passed to ValidarDatas before the record is written.
            CNPUtils.ValidarDatas(registro.DtaAlteracao, registro.DtaAtualizaScania, registro.DtaInativacao, registro.DtaValidade);
            return bdModulo.AlteraRegistroScaCadAssistance(registro, identificadorRegistro, transaction: transaction);
        }
        
        public string ExcluiRegistroScaCadAssistance(int IdAssistance, System.Data.IDbTransaction transaction = null)
        {
            return bdModulo.ExcluiRegistroScaCadAssistance(IdAssistance, transaction: transaction);
        }

        #region Métodos Gerados Manualmente

        /// <summary>
        /// This filtered listing takes a request object and, unlike the other reads, no
        /// transaction.
        /// </summary>
        public List<ScaCadAssistanceResult> ObtemListaScaCadAssistance(ScaCadAssistanceRequest filtro)
        {
            return bdModulo.ObtemListaScaCadAssistance(filtro);
        }

        /// <summary>
        ///  Processo para verificar se registro já existe
        /// Mapa: CNPJ DMS - SCANIA - CADASTRO DE ASSISTEC.
        /// </summary>
        public void ValidaClienteCadastradoScaCadAssistance(int idCliente)
        {
            // Any result above zero for the client counts as already registered and throws. A
            // result of zero lets creation continue.
            if (bdModulo.PesquisaIdClienteScaCadAssistance(idCliente) > 0)
                throw new BeltaroException("Cliente já cadastrado, verificar código", null, BeltaroCodigoErro.RecursoConflitante);
        }
        #endregion
    }
}
