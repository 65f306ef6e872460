/*
 * Builds the lookup setup for choosing one chart group of a given company: a query on
 * CAC_GRUPO_GRAFICOS sorted by description, two display columns, single choice, and the filter's
 * current selection carried over.
 */
using MelveLin.CRM.Relatorios;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Utils.CNPComponentes;
using System.Data;
using System.Linq;

namespace MelveLin.CRM
{
    public class CacGrupoGraficos : BuscaSelRegistro
    {
        public DataSet dataSet { get; private set; }
        public int empresa { get; set; }

        public CacGrupoGraficos(int empresa)
        {
            this.empresa = empresa;
        }

        public static SelRegistro SelRegistroListaGrupoGraficos(CacGrupoGraficos pFiltro)
        {
            SelRegistro selRetorno = new SelRegistro();

            selRetorno.fChaveTipoString = false;
            selRetorno.fCampoChave = "Código;Descrição";
            selRetorno.fSeparadorCampo = ".";
            selRetorno.fSeparadorRegistro = ",";
            // The company is an int, so its ToString gives only digits. Only GRUPO and DES_GRUPO
            // are read, matching the two captions in Colunas.
            selRetorno.fCommandText = " select GRUPO, DES_GRUPO from CAC_GRUPO_GRAFICOS" +
                                      " where EMPRESA =" + pFiltro.empresa.ToString() + 
                                      " order by des_grupo";


            selRetorno.Colunas = new string[2] { "Código", "Descrição" };
            selRetorno.fIndice = 0;
            selRetorno.fMultiplaEscolha = false;
            selRetorno.fSelecionados = pFiltro.Selecionados;

            return selRetorno;

        }

    }
}
