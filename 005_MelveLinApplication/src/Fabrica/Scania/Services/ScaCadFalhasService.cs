/*
 * Maintains failure records through ScaCadFalhasModulo, passing the caller's transaction to every
 * data call. Creation first rejects a failure code that already exists, while updates are written
 * without any check. Failure codes can be turned into ids, and ValidaCadFalhaInativo uses that to
 * reject inactive failures. A lookup grid lists failures by code.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Classe campo ScaCadFalhasService.
    /// Data: 31/03/2017.
    /// Mapa: CANDG_827/880. 
    /// Criação classe.
    /// </summary>
    /// Mapa : CANDG_827/880 ( Service de ScaCadFalhas ).
    public class ScaCadFalhasService : BaseModulo
    {
        #region Construtores

        /// <summary>
        /// Assigned only in the context constructor, which the parameterless constructor reaches by
        /// passing null.
        /// </summary>
        private readonly ScaCadFalhasModulo bdModulo;

        public ScaCadFalhasService() : this(null)
        {
        }

        public ScaCadFalhasService(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
            // The module is built from the base class's DbContext property, not directly from the
            // parameter.
            bdModulo = new ScaCadFalhasModulo(DbContext);
        }

        #endregion
        
        public List<ScaCadFalhasModel> ObterListaScaCadFalhas(System.Data.IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaCadFalhas(transaction: transaction);
        }

        public ScaCadFalhasModel ObterRegistroScaCadFalhas(ScaCadFalhasBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaCadFalhas(identificadorRegistro, transaction: transaction);
        }

        /// <summary>
        /// This overload shares its name with the record read but returns the numeric id for a
        /// failure code.
        /// </summary>
        public int ObterRegistroScaCadFalhas(string CodFalha, System.Data.IDbTransaction transaction = null)
        {
            return bdModulo.ObterIdCadFalhas(CodFalha, transaction);
        }

        public string CriaRegistroScaCadFalhas(ScaCadFalhasModel registro, System.Data.IDbTransaction transaction = null)
        {
            // The duplicate check uses the same transaction as the insert that follows it.
            ValidaCodigoCadFalhas(registro.CodFalha, transaction);
            return bdModulo.CriaRegistroScaCadFalhas(registro, transaction: transaction);
        }

        public string AlteraRegistroScaCadFalhas(ScaCadFalhasModel registro, ScaCadFalhasBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
        {
            // No duplicate or status check runs on update. The record goes straight to the module.
            return bdModulo.AlteraRegistroScaCadFalhas(registro, identificadorRegistro, transaction: transaction);
        }

        public SelRegistro SelRegistroScaCadFalhas(SelRegistroFiltroRequest filtro)
        {
            // The key is the failure code as a string, and no field separator is set. The filter
            // here is a SelRegistroFiltroRequest rather than a service instance.
            var cnpSelRegistroScaCadFalhas = new SelRegistro
            {
                Colunas = new string[] { "Cod Falha", "Descrição", "Situação" },
                fCampoChave = "Cod Falha",
                fCampoDescricao = "Descrição",
                fChaveTipoString = true,
                fSeparadorRegistro = ",",
                fCommandText = bdModulo.SelRegistroScaCadFalhas(),
                fIndice = 0,
                fMultiplaEscolha = filtro.MultiplaEscolha,
                fSelecionados = filtro.Selecionados
            };
            cnpSelRegistroScaCadFalhas.execute();
            return cnpSelRegistroScaCadFalhas;
        }
        #region Regras da Ação -> Validação

        /// <summary>
        ///  Processo para verificar se registro já existe
        /// Mapa: BELTARO_1144
        /// </summary>
        private void ValidaCodigoCadFalhas(string codFalha, System.Data.IDbTransaction transaction = null)
        {
            // A non-empty result means the code exists. A null or empty result lets creation
            // continue.
            if (!string.IsNullOrEmpty(bdModulo.PesquisaCodFalhas(codFalha, transaction)))
                throw new BeltaroException("Código de falha já cadastrado, verificar código", null, BeltaroCodigoErro.RecursoConflitante);
        }

        /// <summary>
        /// Verifica se o cadastro de falha está inativo
        /// </summary>
        public void ValidaCadFalhaInativo(string codFalha, System.Data.IDbTransaction transaction = null)
        {
            // Two lookups are made, first from code to id and then from id to record, both in the
            // same transaction.
            var identificadorRegistro = new ScaCadFalhasBaseModel
            {
                IdFalha = bdModulo.ObterIdCadFalhas(codFalha, transaction)
            };
            var consultaCadFalhaInativo = ObterRegistroScaCadFalhas(identificadorRegistro, transaction);
            // A failure that is not found passes. Only a record that is found with Situacao 'I'
            // throws.
            if (consultaCadFalhaInativo != null && consultaCadFalhaInativo.Situacao == 'I')
                throw new BeltaroException("Cadastro de falha está inativo. Favor verificar o código.", null, BeltaroCodigoErro.RecursoConflitante);
        }
        #endregion
    }
}
