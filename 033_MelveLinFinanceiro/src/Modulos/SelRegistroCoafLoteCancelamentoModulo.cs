/*
 * Builds a single-choice selector over FIN_COAF lots of one company and branch whose STATUS_LOTE
 * is 'O', executes it and returns it; keys are numeric "Lote" values, with "." between fields and
 * "," between records.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Financeiro.Modulos
{
    public class SelRegistroCoafLoteCancelamentoModulo
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Selecionados { get; set; }


        public SelRegistro SelRegistroCoafLoteCancelamento(SelRegistroCoafLoteCancelamentoModulo filtro)
        {
            SelRegistro sel = new SelRegistro();
            sel.fChaveTipoString = false;
            sel.Colunas = new[] { "Empresa", "Revenda", "Lote"};
            sel.fCampoChave = "Lote";
            sel.fSeparadorCampo = ".";
            sel.fSeparadorRegistro = ",";
            // The filter values come from the filtro argument, not from this instance's own
            // Empresa and Revenda.
            sel.fCommandText = $"SELECT EMPRESA, REVENDA, LOTE FROM FIN_COAF WHERE EMPRESA = {filtro.Empresa} AND REVENDA = {filtro.Revenda} AND STATUS_LOTE = 'O' " ;
            sel.fIndice = 0;
            sel.fMultiplaEscolha = false;
            sel.fSelecionados = filtro.Selecionados;
            sel.execute();
            return sel;
        }
    }
}
