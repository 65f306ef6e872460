/*
 * Builds a single-choice SelRegistro for picking a vehicle model, listing the model code, model
 * description and brand description.
 */
using MelveLin.Infra.Interfaces;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.VW.Modulo
{
    using Infra.Modulos;
    using DTO.Models.Fabrica.VW;

    public class VwbFvaModeloModulo : BaseModulo
    {
        public VwbFvaModeloModulo() : this(null)
        {
        }

        public VwbFvaModeloModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// This method is static, so it never touches the DbContext given to the constructors;
        /// pFiltro must be non-null because Selecionados is read from it.
        /// </summary>
        public static SelRegistro SelRegistroModeloVw(SelRegistroModeloVwModel pFiltro)
        {
            // The inner join drops models whose COD_MARCA has no row in VWB_FVA_MARCA.
            const string commandText = @" SELECT VFM.COD_MODELO CodigoModelo
	                            ,VFM.DES_MODELO DesModelo
	                            ,VFA.DES_MARCA DesMarca
                            FROM VWB_FVA_MODELO VFM
                            INNER JOIN VWB_FVA_MARCA VFA ON (VFM.COD_MARCA = VFA.COD_MARCA)";

            var s = new SelRegistro();
            s.fChaveTipoString = false;
            s.fCampoChave = "Cód.";
            s.fCampoDescricao = "Descrição";
            s.fCaption = "Seleção de Modelo VW";
            s.fSeparadorCampo = ".";
            s.fSeparadorRegistro = ",";
            s.fCommandText = commandText;
            // The three headers follow the query's three columns in order.
            s.Colunas = new[] { "Cód.", "Descrição", "Marca" };
            s.fIndice = 0;
            s.fMultiplaEscolha = false;
            s.fSelecionados = pFiltro.Selecionados;
            s.execute();
            return s;
        }
    }
}
