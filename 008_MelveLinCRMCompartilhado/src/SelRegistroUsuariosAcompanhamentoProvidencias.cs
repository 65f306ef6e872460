/*
 * Fills a SelRegistro for choosing active users who are vendedores of the company in the listed
 * revendas. The department identification is optionally narrowed by OrigemVendedor. Several
 * choices are allowed, and Selecionados is copied into fSelecionados. The SQL is concatenated in
 * pieces, so each fragment must keep its trailing or leading space.
 */
using System.Text.RegularExpressions;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.CRM.Compartilhado
{
    public class SelRegistroUsuariosAcompanhamentoProvidencias
    {
        public int Empresa { get; set; }
        public int OrigemVendedor { get; set; }
        public string Revendas { get; set; }

        public string Selecionados { get; set; }

        public static SelRegistro SelecionarUsuariosOrigemVendedor(SelRegistroUsuariosAcompanhamentoProvidencias pFiltro)
        {

            SelRegistro selReg = new SelRegistro();

            selReg.fChaveTipoString = false;
            selReg.fCampoChave = "Usuario";
            selReg.fSeparadorCampo = ".";
            selReg.fSeparadorRegistro = ",";

            selReg.Colunas = new string[2] { "Usuário", "Nome" };

            string sCommandText = ""
                    + "SELECT USU.USUARIO, USU.NOME "
                    + "FROM GER_USUARIO USU, FAT_VENDEDOR FV, GER_DEPARTAMENTO DEP "
                    + "WHERE FV.USUARIO = USU.USUARIO "
                    + "AND FV.EMPRESA = DEP.EMPRESA "
                    + "AND FV.REVENDA = DEP.REVENDA "
                    + "AND FV.DEPARTAMENTO = DEP.DEPARTAMENTO ";
            
            // 0 keeps departments identified 'O' and 1 keeps 'V'. Both 2 (an empty string) and any
            // other value (null) fail the IsNullOrEmpty test, so no department condition is added.
            var identificacao = pFiltro.OrigemVendedor switch
            {
                0 => "O",
                1 => "V",
                2 => "",
                _ => null
            };
            if (!string.IsNullOrEmpty(identificacao))
            {
                sCommandText += @"AND DEP.IDENTIFICACAO = '"+identificacao+"' ";
            }

            // Keeps only digits, commas, hyphens and whitespace; a null Revendas becomes "".
            string revendas = Regex.Replace(pFiltro.Revendas ?? "", @"[^0-9,\-\s]", "");
            
            // COALESCE counts a user with NULL ATIVO as active. Empresa is an int, so
            // interpolating it only adds digits.
            sCommandText += ""
                    + $" AND FV.EMPRESA = {pFiltro.Empresa}"
                    + $" AND FV.REVENDA IN ({revendas}) "
                    + "AND COALESCE(USU.ATIVO, 'S') = 'S' "
                    + "ORDER BY USUARIO ";

            selReg.fCommandText = sCommandText;
            selReg.fIndice = 0;
            selReg.fMultiplaEscolha = true;
            selReg.fSelecionados = pFiltro.Selecionados;

            return selReg;
        }
    }
}
