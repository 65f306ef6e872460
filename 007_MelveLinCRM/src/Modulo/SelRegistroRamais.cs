/*
 * Builds and runs a multiple-choice picker of salesperson phone extensions for one company and
 * branch, keyed by the numeric RAMAL with NOME as description. Users for whom
 * FuncoesGerais.PermissaoFuncao grants function 152 see every extension of the branch; others see
 * only extensions on their own salesperson record. Rows without an extension are excluded.
 */
using MelveLin.Geral;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.CRM.Modulo
{
    public class SelRegistroRamais
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }

        public string Selecionados { get; set; }

        /// <summary>
        /// Reads every value from filtro rather than from this instance's properties. The earlier
        /// selection string is handed to fSelecionados. The SelRegistro is returned after execute
        /// has run its query.
        /// </summary>
        public SelRegistro SelecionarRamais(SelRegistroRamais filtro)
        {
            SelRegistro selReg = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "RAMAL",
                fCampoDescricao = "NOME",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ", ",
                Colunas = new string[] { "Ramal", "Vendedor" },
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = filtro.Selecionados
            };

            var FuncoesGerais = new FuncoesGerais();

            if (FuncoesGerais.PermissaoFuncao(filtro.Usuario, 152))
            {
                selReg.fCommandText =
                            $@"SELECT FVE.RAMAL,
                                              FVE.NOME
                                         FROM FAT_VENDEDOR FVE
                                        WHERE FVE.RAMAL IS NOT NULL
                                          AND FVE.EMPRESA = {filtro.Empresa}
                                          AND FVE.REVENDA = {filtro.Revenda}
                                     ORDER BY RAMAL";
            }
            else
            {
                selReg.fCommandText =
                            $@"SELECT FVE.RAMAL,
                                              FVE.NOME
                                         FROM FAT_VENDEDOR FVE
                                        WHERE FVE.RAMAL IS NOT NULL
                                          AND FVE.EMPRESA = {filtro.Empresa}
                                          AND FVE.REVENDA = {filtro.Revenda}
                                          AND FVE.USUARIO = {filtro.Usuario}
                                     ORDER BY RAMAL";
            }

            selReg.execute();

            return selReg;
        }
    };
}
