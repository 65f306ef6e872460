using System;
using MelveLin.Utils;
using MelveLin.Utils.Geral;
using Newtonsoft.Json;

namespace MelveLin.Geral
{
	public class GerDefault
	{
        /// <summary>
        /// Grava um dado JSON a configuração do usuário, caso já exista grava em cima.
        /// </summary>
        /// <param name="configuracao">json com a config</param>
        public static bool GravaDefault(int empresa, int revenda, String formulario, int usuario, string configuracao, int contador = 0)
        {
            try
            {
                // Single quotes are doubled so the form name can sit inside the SQL string
                // literal. CONFIGURACAO is sent as the bound :configuracao parameter instead.
                string formularioSql = formulario?.Replace("'", "''");
                // The key is EMPRESA, REVENDA, USUARIO, CONTADOR and FORMULARIO. The delete
                // followed by the insert leaves one row per key.
                string cSql = "delete from GER_DEFAULT " +
                              " where EMPRESA = " + empresa +
                              "   and REVENDA = " + revenda +
                              "   and USUARIO = " + usuario +
                              "   and CONTADOR = " + contador +
                              "   and FORMULARIO = '" + formularioSql + "'";
                // The delete and the insert are separate calls. If the insert throws, the method
                // still returns false after the delete call.
                Conexao.GetInstance().ManipulasiData(cSql);

                cSql = $@"insert into GER_DEFAULT (EMPRESA, REVENDA, FORMULARIO, USUARIO, CONTADOR, CONFIGURACAO) 
                                                values ({empresa}, {revenda}, '{formularioSql}', {usuario}, {contador}, :configuracao)";
                Conexao.GetInstance().GravaDefault(configuracao, cSql);
                return true;
            }
            catch
            {
                // Any exception is swallowed, so callers see only false.
                return false;
            }
        }


        /// <summary>
        /// Grava o objeto como um JSON na configuração do usuário, caso já exista grava em cima.
        /// </summary>
        /// <param name="configuracao">configuração em formato de objeto que será transformada em JSON. 
        /// Caso retorne o objeto na mesma posição que estava antes o sistema gravará apenas a config que vem da tela 
        /// enviando apenas os campos que foram preenchidos. 
        /// exemplo da classe
        /// Movimento,Indicadores,Ultimo,CompraAtual,VendaAtual,GiroEstoque,PercentCancelamento
        /// </param>
        public static bool GravaDefault(int empresa, int revenda, string formulario, int usuario, Object configuracao, int contador = 0)
        {
            // NullValueHandling.Ignore leaves null properties out of the JSON, so only filled
            // fields are stored. Reading the setting back leaves omitted fields at their defaults.
            return GravaDefault(empresa, revenda, formulario, usuario, 
                JsonConvert.SerializeObject(configuracao, new JsonSerializerSettings {NullValueHandling = NullValueHandling.Ignore}), contador);
        }
        /// <summary>
        /// Grava o objeto como um JSON na configuração do usuário, caso já exista grava em cima.
        /// </summary>
        /// <param name="configuracao">configuração em formato de objeto que será transformada em JSON. 
        /// Caso retorne o objeto na mesma posição que estava antes o sistema gravará apenas a config que vem da tela 
        /// enviando apenas os campos que foram preenchidos. 
        /// exemplo da classe
        /// Movimento,Indicadores,Ultimo,CompraAtual,VendaAtual,GiroEstoque,PercentCancelamento
        /// </param>
        public static bool GravaDefault(string codigoFilial, string formulario, int usuario, Object configuracao, int contador = 0)
        {
            // codigoFilial is split into empresa and revenda by DesmontaEmpRev.
            new GeralUtils().DesmontaEmpRev(codigoFilial, out var empresa, out var revenda);
            return GravaDefault(empresa, revenda, formulario, usuario,
	            JsonConvert.SerializeObject(configuracao, new JsonSerializerSettings {NullValueHandling = NullValueHandling.Ignore}), contador);
        }
        
        
		public static string ObterDefault(int empresa, int revenda, String formulario, int usuario, int contador = 0)
		{
			string vSql;
			var _dtsSql = new System.Data.DataSet();

			vSql = "select CONFIGURACAO from GER_DEFAULT " + 
					" where EMPRESA = " + empresa + 
					"   and REVENDA = " + revenda + 
					"   and USUARIO = " + usuario + 
					"   and CONTADOR = " + contador + 
					"   and FORMULARIO = '" + formulario?.Replace("'", "''") + "'";
			_dtsSql = Conexao.GetInstance().GetData(vSql);
			if(_dtsSql.Tables[0].Rows.Count > 0)
			{
				return _dtsSql.Tables[0].Rows[0]["CONFIGURACAO"].ToString();
			}
			else
			{
				// No saved row gives an empty string rather than null.
				return "";
			}
		}

		public T ObterDefault<T>(string codigoFilial, string formulario, int usuario, int contador = 0)
		{
			new GeralUtils().DesmontaEmpRev(codigoFilial, out var empresa, out var revenda);
			return ObterDefault<T>(empresa, revenda, formulario, usuario, contador);
		}
		
		public T ObterDefault<T>(int empresa, int revenda, String formulario, int usuario, int contador = 0)
		{
			return JsonConvert.DeserializeObject<T>(ObterDefault(empresa, revenda, formulario, usuario, contador));
		}
	}
}
