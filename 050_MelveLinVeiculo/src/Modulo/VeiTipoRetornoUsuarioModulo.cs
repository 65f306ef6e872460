/*
 * Manages which users are linked to a return type through VEI_TIPO_RETORNO_USUARIO, keyed by
 * company, return type and user. AlterarTipoRetornoUsuario replaces the whole set: it deletes
 * every link for the pair and inserts one row per selected user code. SelTipoRetornoUsuario runs a
 * picker over GER_USUARIO and preselects the users already linked, reading them through the join
 * in GetVeiTipoRetorno. None of these writes calls the change log.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiTipoRetornoUsuarioModulo : BaseModulo
    {        
        /// <summary>
        /// Looks up one link by all three key columns.
        /// </summary>
        public VeiTipoRetornoUsuarioModel ObterVeiTipoRetornoUsuario(int empresa, char tipoRetorno, int usuario)
		{
			string command = @"SELECT 
						EMPRESA Empresa,
						TIPO_RETORNO TipoRetorno,
						USUARIO Usuario
					FROM VEI_TIPO_RETORNO_USUARIO 
					WHERE 
						EMPRESA = :empresa
					AND TIPO_RETORNO = :tipoRetorno
					AND USUARIO = :usuario ";
			return DbContext.Obter<VeiTipoRetornoUsuarioModel>(command, new { empresa = empresa, tipoRetorno = tipoRetorno, usuario = usuario });
		}

        public void CriaRegistroVeiTipoRetornoUsuario(VeiTipoRetornoUsuarioModel registro)
        {			
			string Command = @"INSERT INTO VEI_TIPO_RETORNO_USUARIO (
					EMPRESA,
					TIPO_RETORNO,
					USUARIO)
					VALUES (
					:Empresa,
					:TipoRetorno,
					:Usuario)";
			DbContext.Execute(Command, registro);			
		}			

		/// <summary>
		/// Removes every user linked to the company and return type; it is the first step of
		/// AlterarTipoRetornoUsuario.
		/// </summary>
		public void ExcluiTodosTipoRetornoUsuario(int empresa, char tipoRetorno)
        {
			string Command = @"DELETE FROM VEI_TIPO_RETORNO_USUARIO WHERE EMPRESA = :empresa
					AND TIPO_RETORNO = :tipoRetorno ";
			DbContext.Execute(Command, new { empresa = empresa, tipoRetorno = tipoRetorno });			
		}

       /// <summary>
       /// Inner-joins on USUARIO, so a link whose user has no GER_USUARIO row is not returned. Each
       /// row also carries the user's LOGIN.
       /// </summary>
       public List<TipoRetornoUsuarioLogin> GetVeiTipoRetorno(int empresa, char tipoRetorno)
        {
            string command = @"SELECT 
						T.EMPRESA Empresa,
						T.TIPO_RETORNO TipoRetorno,
						T.USUARIO Usuario,
                        U.LOGIN Login
					FROM VEI_TIPO_RETORNO_USUARIO T, GER_USUARIO U
						 WHERE T.USUARIO = U.USUARIO AND 
                                T.EMPRESA = :empresa AND
                                T.TIPO_RETORNO = :tipoRetorno ";
            var data = DbContext.ObterLista<TipoRetornoUsuarioLogin>(command, new { empresa = empresa, tipoRetorno = tipoRetorno });
            return data;
        }

        public SelRegistro SelTipoRetornoUsuario(SelTipoRetornoUsuarioModel pFiltro, bool multiplaEscolha = true)
        {
            SelRegistro sel = new SelRegistro();
            sel.fChaveTipoString = false;
            // Fields inside a record are split by "<|>" and records by "§", the same separator
            // used to build the preselected keys below.
            sel.fSeparadorCampo = "<|>";
            sel.fSeparadorRegistro = "§";
            sel.fCampoChave = "Usuário";
            sel.Colunas = new string[] { "Login", "Usuário" };
            // Only users with a code of zero or more are offered, ordered by code.
            sel.fCommandText = @"SELECT LOGIN, USUARIO FROM GER_USUARIO 
								  WHERE USUARIO >= 0 ORDER BY USUARIO ";
            sel.fIndice = 0;
            sel.fMultiplaEscolha = multiplaEscolha;
            sel.fSelecionados = pFiltro.Selecionados;
            // The preselection is rebuilt from the stored links; for example, users 5 and 12 give
            // "5§12".
            sel.fSelecionados = string.Join("§", GetVeiTipoRetorno(pFiltro.Empresa, pFiltro.TipoRetorno).Select(m => m.Usuario.ToString()));
            // Runs the picker here, unlike the return-type picker, which is returned without
            // running.
            sel.execute();
            return sel;
        }

        public void AlterarTipoRetornoUsuario(SelTipoRetornoUsuarioModel model)
        {
            // Existing links are cleared first and the selection is checked afterwards; an empty
            // selection raises a 412 BeltaroException.
            ExcluiTodosTipoRetornoUsuario(model.Empresa, model.TipoRetorno);
            if(string.IsNullOrEmpty(model.Selecionados))
            {
                throw new BeltaroException("Nenhuma informação selecionada!", null, 412);
            }
            // Each "§"-separated item becomes one link row, so "5§12" inserts users 5 and 12 for
            // the same company and return type.
            var collection = model.Selecionados.Split("§");
            foreach(var item in collection)
            {
                CriaRegistroVeiTipoRetornoUsuario(new VeiTipoRetornoUsuarioModel()
                {
                    Empresa = model.Empresa,
                    TipoRetorno = model.TipoRetorno,
                    Usuario = item.ToInt()
                });
            }
        }

    }
}
