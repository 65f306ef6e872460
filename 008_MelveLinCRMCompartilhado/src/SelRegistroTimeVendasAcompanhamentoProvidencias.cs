/*
 * Fills a SelRegistro for choosing sales teams of the company within the revendas listed in
 * Revendas. Several choices are allowed, and Selecionados is copied into fSelecionados.
 */
using System.Text.RegularExpressions;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.CRM.Compartilhado
{
    public class SelRegistroTimeVendasAcompanhamentoProvidencias
    {
        public int Empresa { get; set; }
        public string Revendas { get; set; }

        public string Selecionados { get; set; }

        public static SelRegistro SelecionarTimeVendas(SelRegistroTimeVendasAcompanhamentoProvidencias pFiltro)
        {

            SelRegistro selReg = new SelRegistro();

            // Keeps only digits, commas, hyphens and whitespace, as ApenasCodigos does; a null
            // Revendas becomes "".
            string revendas = Regex.Replace(pFiltro.Revendas ?? "", @"[^0-9,\-\s]", "");

            selReg.fChaveTipoString = false;
            // The two-part key Revenda;Time mirrors the REVENDA;TIME_VENDA pair checked against
            // FAT_VENDEDOR in the providência search.
            selReg.fCampoChave = "Revenda;Time";
            selReg.fSeparadorCampo = ".";
            // This record separator has a trailing space, while the other selectors here use a
            // bare comma.
            selReg.fSeparadorRegistro = ", ";
            selReg.fCommandText = $@"SELECT REVENDA,
                                         TIME_VENDA, 
                                         DES_TIME_VENDA 
                                  FROM FAT_TIME_VENDA 
                                  WHERE EMPRESA = {pFiltro.Empresa}
                                    AND REVENDA IN ({revendas})
                                    ORDER BY REVENDA";

            selReg.Colunas = new string[3] { "Revenda", "Time", "Nome" };
            selReg.fIndice = 0;
            selReg.fMultiplaEscolha = true;
            selReg.fSelecionados = pFiltro.Selecionados;

            return selReg;
        }
    }
}
