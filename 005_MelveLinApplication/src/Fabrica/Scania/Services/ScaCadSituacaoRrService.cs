/*
 * Read-only service over the RR-situation data module, offering the full list, a record by
 * identifier, an id looked up by code, and a selection grid. Each read forwards the optional
 * transaction to the module unchanged.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Geral;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Data;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaCadSituacaoRrService : BaseModulo
    {
        private readonly ScaCadSituacaoRrModulo moduloDB;

        public ScaCadSituacaoRrService() : this(null) { }
        /// <summary>
        /// A null context, as supplied by the parameterless constructor, is handed to the base, and
        /// the module is built from the base's DbContext property.
        /// </summary>
        public ScaCadSituacaoRrService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            moduloDB = new ScaCadSituacaoRrModulo(DbContext);
        }

        public List<ScaCadSituacaoRrModel> ObterListaScaCadSituacaoRr(IDbTransaction transaction = null)
        {
            return moduloDB.ObterListaScaCadSituacaoRr(transaction);
        }

        public ScaCadSituacaoRrModel ObterRegistroScaCadSituacaoRr(ScaCadSituacaoRrBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return moduloDB.ObterRegistroScaCadSituacaoRr(identificadorRegistro, transaction);
        }

        public int ObterIdSituacaoRr(string CodSituacaoRr, IDbTransaction transaction = null)
        {
            return moduloDB.ObterIdSituacaoRr(CodSituacaoRr, transaction);
        }

        /// <summary>
        /// Unlike the sibling services, the filter here is a SelRegistroFiltroRequest rather than
        /// an instance of this service. It also sets a field separator of "." alongside the record
        /// separator ",", with "Código RR" as both the key field and the first column.
        /// </summary>
        public SelRegistro SelRegistroScaCadSituacaoRr(SelRegistroFiltroRequest filtro)
        {
            SelRegistro selRegistro = new()
            {
                fChaveTipoString = true,
                fCampoChave = "Código RR",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = moduloDB.SelRegistroScaCadSituacaoRr(),
                Colunas = new string[] { "Código RR", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = filtro.MultiplaEscolha,
                fSelecionados = filtro.Selecionados
            };
            // The selector is executed here, so the caller gets it after the query has run.
            selRegistro.execute();
            return selRegistro;
        }
    }
}
