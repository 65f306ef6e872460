/*
 * Wraps the defect-group data module for the service layer, covering reads, creation, updates, a
 * selection grid, and checks for duplicate codes and inactive groups. Every call forwards an
 * optional database transaction to the module, so checks and writes can share the caller's
 * transaction. Creation validates the code before inserting. The inactivity check turns a code
 * into an id, loads the record by that id, and throws if its Situacao is 'I'.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Data;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaCadGrupoDefeitoService : BaseModulo
    {
        private readonly ScaCadGrupoDefeitoModulo bdModulo;
        /// <summary>
        /// These selection options are read only from the filter instance in
        /// SelRegistroScaGrupoDefeito; no other method here uses them.
        /// </summary>
        public bool MultiplaEscolha { get; set; }
        public string Selecionados { get; set; }

        /// <summary>
        /// Passes null to the full constructor, so the base class alone decides what DbContext
        /// becomes.
        /// </summary>
        public ScaCadGrupoDefeitoService() : this(null) { }

        public ScaCadGrupoDefeitoService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Built from the base's DbContext property rather than the raw argument, so it uses
            // whatever the base set up.
            bdModulo = new ScaCadGrupoDefeitoModulo(DbContext);
        }

        public List<ScaCadGrupoDefeitoModel> ObterListaScaCadGrupoDefeito(IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaCadGrupoDefeito(transaction);
        }

        public ScaCadGrupoDefeitoModel ObterRegistroScaCadGrupoDefeito(ScaCadGrupoDefeitoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaCadGrupoDefeito(identificadorRegistro, transaction);
        }

        public int ObterIdGrupoDefeito(string CodGrupoDefeito, IDbTransaction transaction = null)
        {
            return bdModulo.ObterIdGrupoDefeito(CodGrupoDefeito, transaction);
        }

        public string CriaRegistroScaCadGrupoDefeito(ScaCadGrupoDefeitoModel registro, IDbTransaction transaction = null)
        {
            // The duplicate check runs first and throws, so nothing is inserted when the code is
            // already taken.
            ValidaCodigoCadGrupoDefeito(registro.CodGrupoDefeito, transaction);
            return bdModulo.CriaRegistroScaCadGrupoDefeito(registro, transaction);
        }

        public string AlteraRegistroScaCadGrupoDefeito(ScaCadGrupoDefeitoModel registro, ScaCadGrupoDefeitoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.AlteraRegistroScaCadGrupoDefeito(registro, identificadorRegistro, transaction);
        }

        /// <summary>
        /// The filter is another instance of this service, and only its MultiplaEscolha and
        /// Selecionados are read; the key and description fields name entries of Colunas.
        /// </summary>
        public SelRegistro SelRegistroScaGrupoDefeito(ScaCadGrupoDefeitoService filtro)
        {
            SelRegistro selRegistro = new SelRegistro
            {
                Colunas = new string[] { "Cod Grupo Defeito", "Descrição", "Situação" },
                fCampoChave = "Cod Grupo Defeito",
                fCampoDescricao = "Descrição",
                fChaveTipoString = true,
                fSeparadorRegistro = ",",
                fCommandText = bdModulo.SelRegistroScaGrupoDefeito(),
                fIndice = 0,
                fMultiplaEscolha = filtro.MultiplaEscolha,
                fSelecionados = filtro.Selecionados
            };
            // execute is called before returning, so callers receive the selector after it has
            // run.
            selRegistro.execute();
            return selRegistro;
        }

        private void ValidaCodigoCadGrupoDefeito(string codGrupoDefeito, IDbTransaction transaction = null)
        {
            // A non-empty result from the code lookup counts as an existing record and aborts with
            // code 412.
            if (!string.IsNullOrEmpty(bdModulo.PesquisaCodGrupoDefeito(codGrupoDefeito, transaction)))
            {
                throw new BeltaroException("Código de grupo defeito já cadastrado, verificar código", null, 412);
            }
        }

        public void ValidaCadGrupoDefeitoInativo(string CodGrupoDefeito, IDbTransaction transaction = null)
        {
            // The code is resolved to an id first and the record is then loaded by that id, within
            // the same transaction.
            ScaCadGrupoDefeitoBaseModel gruDefBase = new() { IdGrupoDefeito = bdModulo.ObterIdGrupoDefeito(CodGrupoDefeito, transaction) };
            ScaCadGrupoDefeitoModel cadGruDef = ObterRegistroScaCadGrupoDefeito(gruDefBase, transaction);
            // A null record passes silently, so only a found record marked 'I' raises.
            if (cadGruDef != null && cadGruDef.Situacao == 'I')
            {
                throw new BeltaroException("Cadastro de grupo defeito está inativo. Favor verificar o código.", null, 412);
            }
        }
    }
}
