/*
 * Builds a multiple-choice record-selection setup for the sales teams of one company and reseller.
 * The filter object holds the company and reseller numbers and, through its base class, the values
 * already selected. The static method copies these into a new SelRegistro. It picks one of three
 * query and column layouts by case index and returns the result.
 */
using System.Data;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Modulos.Faturamento
{
    public class SelRegistroTimeVendasModulo : BuscaSelRegistro
    {
        public DataSet dataSet { get; private set; }
        public int empresa { get; set; }
        public int revenda { get; set; }

        public SelRegistroTimeVendasModulo(int empresa, int revenda)
        {
            this.empresa = empresa;
            this.revenda = revenda;
        }


        #region METODOS ESTÁTICOS
        public static SelRegistro SelRegistroListaTimeVendas(SelRegistroTimeVendasModulo pFiltro, string campoChave = "Time;Nome", int IndiceCase = 0)
        {
            SelRegistro selTeam = new SelRegistro();
            selTeam.fChaveTipoString = false;
            selTeam.fCampoChave = campoChave;
            // When the key leaves out "Nome", the description field is set to "Nome"; with the
            // default key "Time;Nome" no description field is set.
            if (!campoChave.Contains("Nome"))
            {
                selTeam.fCampoDescricao = "Nome";
            }
            selTeam.fSeparadorCampo = ".";
            selTeam.fSeparadorRegistro = ",";
            // Cases 0 and 1 run the same query, but case 1 replaces any caller key with
            // "Time;Nome". Case 2 also selects REVENDA and keys on "Revenda;Time". Any other index
            // leaves the command text and columns unset.
            switch (IndiceCase)
            {
                case 0:
                    selTeam.fCommandText = @" select TIME_VENDA
                                                     ,DES_TIME_VENDA
                                                 from FAT_TIME_VENDA 
                                                where EMPRESA  = " + pFiltro.empresa.ToString()
                                              + " and REVENDA  = " + pFiltro.revenda.ToString();
                    // The column names follow the order of the selected fields: TIME_VENDA, then
                    // DES_TIME_VENDA.
                    selTeam.Colunas = new string[] { "Time", "Nome" };
                    break;

                case 1:
                    selTeam.fCommandText = @" select TIME_VENDA
                                                     ,DES_TIME_VENDA
                                                 from FAT_TIME_VENDA 
                                                where EMPRESA  = " + pFiltro.empresa.ToString()
                                              + " and REVENDA  = " + pFiltro.revenda.ToString();
                    selTeam.Colunas = new string[] { "Time", "Nome" };
                    selTeam.fCampoChave = "Time;Nome";
                    break;

                case 2:
                    selTeam.fCommandText = @" select REVENDA
                                                     ,TIME_VENDA
                                                     ,DES_TIME_VENDA
                                                 from FAT_TIME_VENDA 
                                                where EMPRESA  = " + pFiltro.empresa.ToString()
                                              + " and REVENDA  = " + pFiltro.revenda.ToString();
                    selTeam.Colunas = new string[] { "Revenda", "Time", "Nome" };
                    selTeam.fCampoChave = "Revenda;Time";
                    break;
            }

            selTeam.fIndice = 0;
            selTeam.fMultiplaEscolha = true;

            // Passes the filter's current selection to the new setup, which the line above allows
            // to hold more than one record.
            selTeam.fSelecionados = pFiltro.Selecionados;
            return selTeam;
        }
        #endregion
    }
}
