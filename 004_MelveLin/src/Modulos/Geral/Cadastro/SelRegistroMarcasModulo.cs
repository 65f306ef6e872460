/*
 * Builds and runs the SelRegistro that lists every brand in GER_MARCA for selection.
 */
using System.Linq;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral;
using MelveLin.Utils;

namespace MelveLin.Modulos.Geral.Cadastro
{
    public class SelRegistroMarcasModulo : BuscaSelRegistro
    {
        /// <summary>
        /// Metodo responsável por retornar as marcas.
        /// </summary>
        /// <param name="pFiltro">Filtro</param>
        /// <param name="fMultiplaEscolha">fMultiplaEscolha</param>
        /// <returns>Retorna um registro.</returns>
        public static SelRegistro SelRegistroListaMarcas(SelRegistroMarcasModulo pFiltro, bool fMultiplaEscolha = false, bool fChaveTipoString = false)
        {
            SelRegistro retorno = new SelRegistro();
            // Callers choose whether the key is text and whether several brands may be picked;
            // both default to false.
            retorno.fChaveTipoString = fChaveTipoString;
            retorno.fCampoChave = "Marca";
            retorno.fCampoDescricao = "Descrição";
            retorno.fCaption = "Selecione um Registro";
            retorno.fSeparadorCampo = ".";
            retorno.fSeparadorRegistro = ",";
            // Lists all brands ordered by MARCA, with no company filter.
            retorno.fCommandText = "select MARCA, NOME_MARCA from GER_MARCA order by MARCA";
            retorno.Colunas = new string[] { "Marca", "Descrição" };
            retorno.fIndice = 0;
            retorno.fMultiplaEscolha = fMultiplaEscolha;
            retorno.fSelecionados = pFiltro.Selecionados;
            // Execute is called here, so the record comes back already run. The department and
            // cargo builders return theirs without calling execute.
            retorno.execute();
            return retorno;
        }
    }
}
