/*
 * Manages VEI_SUBSIDIO rows (company, SUBSIDIO code, description) and writes an audit entry
 * through FuncoesGerais.GravaLogAlteracao after each insert, update and delete. Unlike the
 * BaseModulo classes, it gets its connection from Conexao.GetInstance() on every call. Update and
 * delete first read the current row by the old code, so the log can record the state before the
 * change. GetSelectString supplies the shared column list, and the lookups extend it with their
 * own WHERE.
 */
namespace MelveLin.Veiculo.Modulo {
    #region using
    using MelveLin.Geral;
    using MelveLin.Utils;
    using System.Collections.Generic;
    using MelveLin.DTO.Models.Veiculo;
    using MelveLin.Utils.CNPComponentes;

    #endregion
    public class VeiSubsidioModulo {
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        public List<VeiSubsidioModel> GetVeiSubsidio(int Empresa) {
            string commandText = GetSelectString() +
                                 $" where EMPRESA = {Empresa} order by SUBSIDIO";
            return Conexao.GetInstance().ObterLista<VeiSubsidioModel>(commandText);
        }

        /// <summary>
        /// The trailing space, together with the callers' own leading space, keeps the appended
        /// WHERE apart from the table name.
        /// </summary>
        private static string GetSelectString() {
            string commandText;
            commandText = @"select 
                        EMPRESA as Empresa,
                        SUBSIDIO as Subsidio,
                        DES_SUBSIDIO as DesSubsidio
                     from VEI_SUBSIDIO ";
            return commandText;
        }

        #region Métodos do CRUD

        /// <summary>
        /// Inserts with parameters bound from the model, then logs with "I". The model is passed as
        /// both the before and the after state, since there is no prior row.
        /// </summary>
        public void PostVeiSubsidio(VeiSubsidioModel model) {
            string commandText = @"insert into VEI_SUBSIDIO (EMPRESA, SUBSIDIO, DES_SUBSIDIO)
                                values (:Empresa, :Subsidio, :DesSubsidio)";

            Conexao.GetInstance().Execute(commandText, model);

            // Gera log de Alteração
            _funcoesGerais.GravaLogAlteracao((int)model.Empresa, 1, "I", "VEI_SUBSIDIO", $"{model.Empresa}-{model.Subsidio}", model, model);
        }

        /// <summary>
        /// Subsidio is the code before the change. The WHERE uses it while SET writes
        /// model.Subsidio, so the code itself can be renamed. The old row must be read before the
        /// update runs, or the log's before image would already show the new values.
        /// </summary>
        public void PutVeiSubsidio(VeiSubsidioModel model, string Subsidio) {
            string commandText = GetSelectString()
                                 + $" WHERE EMPRESA = {model.Empresa} and SUBSIDIO = '{Subsidio?.Replace("'", "''")}'";
            VeiSubsidioModel modeoAnterior = Conexao.GetInstance().Obter<VeiSubsidioModel>(commandText);

            string commandText2 = @"update VEI_SUBSIDIO 
                                 set SUBSIDIO = :Subsidio,
                                     DES_SUBSIDIO = :DesSubsidio
                                 where EMPRESA = :Empresa and
                                       SUBSIDIO = '" + Subsidio?.Replace("'", "''") + @"'";
            Conexao.GetInstance().Execute(commandText2, model);

            // Gera log de Alteração
            _funcoesGerais.GravaLogAlteracao((int)model.Empresa, 1, "A", "VEI_SUBSIDIO", $"{model.Empresa}-{Subsidio}", modeoAnterior, model);
        }

        /// <summary>
        /// Reads the row before deleting it, because afterwards there is nothing left to log. The
        /// removed row is passed as both before and after, with "E".
        /// </summary>
        public void DeleteVeiSubsidio(int Empresa, string Subsidio) {
            string commandText = GetSelectString()
                                 + $" WHERE EMPRESA = {Empresa} and SUBSIDIO = '{Subsidio?.Replace("'", "''")}'";
            VeiSubsidioModel modeoAnterior = Conexao.GetInstance().Obter<VeiSubsidioModel>(commandText);

            string commandText2 = $@"delete from VEI_SUBSIDIO 
                                where EMPRESA = {Empresa} and
                                      SUBSIDIO = '{Subsidio?.Replace("'", "''")}'";
            Conexao.GetInstance().ManipulasiData(commandText2);

            // Gera log de Alteração
            _funcoesGerais.GravaLogAlteracao(Empresa, 1, "E", "VEI_SUBSIDIO", $"{Empresa}-{Subsidio}", modeoAnterior, modeoAnterior);
        }

        /// <summary>
        /// Returns true when Obter finds a row for this company and code, and false when it yields
        /// null.
        /// </summary>
        public bool VerificaBanco(int Empresa, string Subsidio) {
            string commandText = GetSelectString() +
                                 $" where EMPRESA = {Empresa} and SUBSIDIO = '{Subsidio?.Replace("'", "''")}'";
            return Conexao.GetInstance().Obter<VeiSubsidioModel>(commandText) != null;
        }
		#endregion

		/// <summary>
		/// Configures a picker over codes ordered by SUBSIDIO, with a non-string key headed
		/// "Código". It allows a single choice unless multiplaEscolha is passed as true.
		/// </summary>
		public SelRegistro SelRegistroVeiculoSubsidio(SelRegistroVeiculoSubsidioRequest pFiltro, bool multiplaEscolha = false)
		{
			string comandText = $@" SELECT SUBSIDIO
	                            ,DES_SUBSIDIO
                            FROM VEI_SUBSIDIO
                            WHERE EMPRESA = {pFiltro.Empresa}
                            ORDER BY SUBSIDIO";


			SelRegistro selRegistro = new SelRegistro();
			selRegistro.fChaveTipoString = false;
			selRegistro.fSeparadorCampo = ".";
			selRegistro.fSeparadorRegistro = ",";
			selRegistro.fMultiplaEscolha = multiplaEscolha;
			selRegistro.fCampoChave = "Código";
			selRegistro.fCampoDescricao = "Descrição";
			selRegistro.Colunas = new string[2] { "Código", "Descrição" };
			selRegistro.fCommandText = comandText;
			selRegistro.fSelecionados = pFiltro.Selecionados;

			selRegistro.execute();
			return selRegistro;
		}

	}
}
