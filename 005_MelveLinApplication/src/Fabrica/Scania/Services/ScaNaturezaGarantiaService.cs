/*
 * Manages ScaNaturezaGarantia records on top of BaseModulo. Reads go straight to
 * ScaNaturezaGarantiaModulo, while create and update first run a manufacturer check through
 * ScaCadFabricanteService. It also builds SelRegistro lookup grids for two queries, reading
 * MultiplaEscolha and Selecionados from a service instance passed in as the filter. A status check
 * rejects inactive codes, and optional IDbTransaction arguments are handed down unchanged.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using System.Collections.Generic;
using System;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.Application.Fabrica.Scania.Services;
using System.Data;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaNaturezaGarantiaService : BaseModulo
    {
        /// <summary>
        /// Built from base.DbContext, so it uses whatever context BaseModulo kept from the
        /// constructor argument.
        /// </summary>
        private readonly ScaNaturezaGarantiaModulo bdModulo;
        /// <summary>
        /// Created without a context, so the manufacturer check does not receive this service's
        /// dbContext.
        /// </summary>
        private readonly ScaCadFabricanteService fabricanteModulo;

        /// <summary>
        /// Selecionados and MultiplaEscolha are only read when an instance of this service is
        /// passed as filtro to the SelRegistro methods.
        /// </summary>
        public string Selecionados { get; set; }
        public bool MultiplaEscolha { get; set; }

        /// <summary>
        /// Chains to the context constructor with null, which leaves BaseModulo to decide the
        /// resulting context.
        /// </summary>
        public ScaNaturezaGarantiaService() : this(null) { }

        public ScaNaturezaGarantiaService(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
            this.bdModulo = new ScaNaturezaGarantiaModulo(base.DbContext);
            this.fabricanteModulo = new ScaCadFabricanteService();
        }

        public List<ScaNaturezaGarantiaModel> ObterListaScaNaturezaGarantia()
        {
            return bdModulo.ObterListaScaNaturezaGarantia(null);
        }

        public ScaNaturezaGarantiaModel ObterRegistroScaNaturezaGarantia(ScaNaturezaGarantiaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaNaturezaGarantia(identificadorRegistro, transaction);
        }
        public int ObterIdNaturezaGarantia(string CodNaturezaGarantia, IDbTransaction transaction = null)
        {
            return bdModulo.ObterIdNaturezaGarantia(CodNaturezaGarantia, transaction);
        }

        public string CriaRegistroScaNaturezaGarantia(ScaNaturezaGarantiaRequest registro, IDbTransaction transaction = null)
        {
            // The request is turned into a model before the manufacturer check, and the insert is
            // reached only if VerificarFabricante returns without throwing.
            ScaNaturezaGarantiaModel naturezaGarantia = registro.CriarModelo();
            fabricanteModulo.VerificarFabricante(registro.CodFabricante);
            return bdModulo.CriaRegistroScaNaturezaGarantia(naturezaGarantia, transaction);
        }

        public string AlteraRegistroScaNaturezaGarantia(ScaNaturezaGarantiaModel registro, ScaNaturezaGarantiaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            fabricanteModulo.VerificarFabricante(registro.CodFabricante);
            return bdModulo.AlteraRegistroScaNaturezaGarantia(registro, identificadorRegistro, transaction);
        }

        /// <summary>
        /// The first column, Caracterização, serves as the string key (fIndice 0). Previously
        /// selected values are upper-cased before reaching the grid, and a null Selecionados stays
        /// null through the ?. operator.
        /// </summary>
        public SelRegistro SelRegistroCaracterizacaoNatureza(ScaNaturezaGarantiaService filtro)
        {
            // Retorno das colunas do registro escolhido
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.Colunas = new string[] { "Caracterização", "Descrição" };
            selRegistro.fCampoChave = "Caracterização";
            selRegistro.fCampoDescricao = "Descrição";
            selRegistro.fChaveTipoString = true;
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fCommandText = bdModulo.SelRegistroCaracterizacaoNatureza(null);
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = filtro.MultiplaEscolha;
            selRegistro.fSelecionados = filtro.Selecionados?.ToUpper();
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// Uses the same grid setup as SelRegistroCaracterizacaoNatureza, but adds a Status column
        /// and passes Selecionados as given, without upper-casing.
        /// </summary>
        public SelRegistro SelRegistroNaturezaGarantia(ScaNaturezaGarantiaService filtro)
        {
            // Retorno das colunas do registro escolhido
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.Colunas = new string[] { "Cod Natureza Garantia", "Descrição", "Status" };
            selRegistro.fCampoChave = "Cod Natureza Garantia";
            selRegistro.fCampoDescricao = "Descrição";
            selRegistro.fChaveTipoString = true;
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fCommandText = bdModulo.SelRegistroNaturezaGarantia();
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = filtro.MultiplaEscolha;
            selRegistro.fSelecionados = filtro.Selecionados;
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// Resolves the code to an id, reads that record, and throws BeltaroException with HTTP 412
        /// only when the record exists and StatusCadastro is 'I'. A code with no record passes
        /// silently. Both lookups use the same transaction.
        /// </summary>
        public void ValidaCadNaturezaGarantia(string CodNaturezaGarantia, IDbTransaction transaction = null)
        {
            var filtro = new ScaNaturezaGarantiaBaseModel { IdNaturezaGarantia = bdModulo.ObterIdNaturezaGarantia(CodNaturezaGarantia, transaction) };
            var naturezaGarantia = ObterRegistroScaNaturezaGarantia(filtro, transaction);
            if (naturezaGarantia != null && naturezaGarantia.StatusCadastro == 'I')
            {
                throw new BeltaroException("Cadastro de natureza de garantia está inativo. Favor verificar o código.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            }
        }
    }
}
