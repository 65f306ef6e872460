/*
 * Builds and runs a SelRegistro picker over the four columns selected below and returns the picker
 * after execute has run.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.Lorneren.Modulo
{
    public class HonMyLornerenMMVModulo
    {
        /// <summary>
        /// fSeparadorCampo and fSeparadorRegistro give "." between fields and "," between records.
        /// fCampoChave names three of the four columns, separated by semicolons.
        /// pFiltro.Selecionados is passed as fSelecionados.
        /// </summary>
        public SelRegistro SelRegistroHondMyLornerenMMV(BuscaSelRegistro pFiltro,
          bool multiplaEscolha = false)
        {
            string sql = $@" SELECT MARCA
	                            ,MODELO
	                            ,VERSAO
	                            ,RENAVAM
                            FROM HON_MYHONDA_MMV";

            SelRegistro select = new SelRegistro()
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCaption = "Selecione um Registro",
                fMultiplaEscolha = multiplaEscolha,
                fCampoChave = "Modelo;Versão;RENAVAM",
                Colunas = new[] { "Marca", "Modelo", "Versão", "RENAVAM" },
                fCommandText = sql,
                fSelecionados = pFiltro.Selecionados
            };

            select.execute();
            return select;
        }
    }
}
