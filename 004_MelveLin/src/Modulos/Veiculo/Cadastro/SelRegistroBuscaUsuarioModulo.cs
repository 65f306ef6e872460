/*
 * Builds a multi-choice user picker for one company and reservation type, and saves changes to the
 * users linked to that pair in VEI_TIPO_RESERVA_USUARIO. SelRegistroBuscaUsuario first loads the
 * stored links into the filter's Selecionados as comma-separated user ids. It then returns a
 * configuration that lists every GER_USUARIO row with USUARIO >= 0, ordered by login, with those
 * ids preselected. PostGravaSelecionados reads the stored list again and passes it, the new
 * selection and insert/delete templates to GravaSelecionados.
 */
namespace MelveLin.Modulos.Veiculo.Cadastro
{
    using MelveLin.DTO.Models.Veiculo.Cadastro;
    using MelveLin.Geral;
    using MelveLin.Utils;
    using System.Collections.Generic;
    using System.Data.Common;

    public class SelRegistroBuscaUsuarioModulo : Utils.CNPComponentes.BuscaSelRegistro
    {
        public int Empresa { get; set; }

        public int TipoReserva { get; set; }

        private readonly FuncoesGerais funcoes = new();

        public SelRegistroBuscaUsuarioModulo(int Empresa, int TipoReserva)
        {
            this.Empresa = Empresa;
            this.TipoReserva = TipoReserva;
        }

        public static Utils.CNPComponentes.SelRegistro SelRegistroBuscaUsuario(SelRegistroBuscaUsuarioModulo pFiltro)
        {
            // The stored selection is written into the filter object itself, so the caller's
            // instance changes, and the same value then feeds fSelecionados below.
            pFiltro.Selecionados = GetUsuarios(pFiltro.Empresa, pFiltro.TipoReserva);

            Utils.CNPComponentes.SelRegistro selection = new()
            {
                fChaveTipoString = false,
                fCampoChave = "Login",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = @" select USUARIO,                      LOGIN              from GER_USUARIO  where USUARIO >= 0 order by LOGIN",
                Colunas = new string[] { "Login", "Usuário" },
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = pFiltro.Selecionados,
            };

            return selection;
        }

        /// <summary>
        /// Returns the linked user ids joined by commas, or null when no row matches, never an
        /// empty string.
        /// </summary>
        public static string GetUsuarios(int Empresa, int TipoReserva)
        {
            string values = $"select EMPRESA AS empresa, TIPO_RESERVA AS tipoReserva, USUARIO AS usuario from VEI_TIPO_RESERVA_USUARIO WHERE EMPRESA = {Empresa} and TIPO_RESERVA = {TipoReserva}";
            List<VeiTipoReservaUsuarios> UsuariosSelect = Conexao.GetInstance().ObterLista<VeiTipoReservaUsuarios>(values, true);
            string ReturnValues = null;
            foreach (VeiTipoReservaUsuarios item in UsuariosSelect)
            {
                // Each id is prefixed with a comma; rows with usuario 5 and 9 build ",5,9".
                ReturnValues += "," + item.usuario.ToString();
            }

            if (ReturnValues != null)
            {
                // Drops the leading comma, turning ",5,9" into "5,9"; the null check skips this
                // when there were no rows.
                ReturnValues = ReturnValues.Remove(0, 1);
            }

            return ReturnValues;
        }

        public void PostGravaSelecionados(string selecionadosAtual)
        {
            // The previous selection is read from the database at save time rather than taken from
            // Selecionados, so it reflects what is stored now.
            string selectionados = GetUsuarios(this.Empresa, this.TipoReserva);

            // Company and reservation type are fixed into both templates, and {0} is left open for
            // a single user value.
            string insertQuery = "insert into VEI_TIPO_RESERVA_USUARIO  ( EMPRESA , TIPO_RESERVA , USUARIO ) values\n                                                                    (" + Empresa.ToString()+ ", " + TipoReserva.ToString() + ", {0})";
            string deleteQuery = "delete from VEI_TIPO_RESERVA_USUARIO where\n                                                 EMPRESA = " + Empresa.ToString() + " and TIPO_RESERVA = " + TipoReserva.ToString() + " and USUARIO = {0}";

            // The "," separator matches the format GetUsuarios produces for the stored list.
            funcoes.GravaSelecionados(insertQuery, deleteQuery, selectionados, selecionadosAtual, ",");
        }
    }
}
