using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Lookups over REN_MOLICAR, the Molicar price-table codes with their brand and model
    /// (used by the model, vehicle sale and service-record screens).
    /// </summary>
    public class RenMolicarModulo : BaseModulo
    {
        /// <summary>
        /// Selection of Molicar codes; the key is the code itself, a string of up to 10 characters.
        /// </summary>
        public SelRegistro SelRegistroRenMolicar(BuscaSelRegistro pFiltro, bool multiplaEscolha = false)
        {
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fIndice = 0;
            selRegistro.fChaveTipoString = true;
            selRegistro.fCampoChave = "Molicar";
            selRegistro.fCaption = "Seleção de Código Molicar";
            selRegistro.fCommandText = @" SELECT MOLICAR,
                                                 MARCA,
                                                 MODELO
                                            FROM REN_MOLICAR
                                           ORDER BY MARCA, MODELO";
            selRegistro.Colunas = new string[] { "Molicar", "Marca", "Modelo" };
            selRegistro.fMultiplaEscolha = multiplaEscolha;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            selRegistro.execute();
            return selRegistro;
        }
    }
}
