/*
 * Maintains the return-type table VEI_TIPO_RETORNO for each company. It reads, inserts, updates
 * and deletes rows, and builds the SelRegistro used to pick return types. Reads share
 * GetSelectString, whose aliases map each column to a VeiTipoRetornoModel property. Writes go
 * through DbContext with bound parameters and then pass before and after images to
 * FuncoesGerais.GravaLogAlteracao under the key "empresa-tipo". Insert calls
 * VerificaCodTipoRetorno first, and update and delete read the current row first so the log holds
 * what was in the table.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiTipoRetornoModulo : BaseModulo
    {
        // FUNCOES GERAIS //
        FuncoesGerais funcoesGerais = new FuncoesGerais();

        // DADOS RECEBIDOS NA REQUEST //
        public string filtroEmpresa { get; set; }
        public string Selecionados { get; set; }
		public int Empresa { get; set; }		

        // SELREGISTROS //
        public static SelRegistro SelRegistroVeiTipoRetorno(VeiTipoRetornoModulo pFiltro, int indice = 0, bool MultiplaEscolha = true)
        {
            SelRegistro sel = new SelRegistro();
            string CommandText = "";
            switch (indice)
            {
                case 0:
                    CommandText = $@" select TIPO_RETORNO,
                                             DES_TIPO_RETORNO
                                        from VEI_TIPO_RETORNO 
                                       where EMPRESA in ( {ListaEmpresas(pFiltro.filtroEmpresa)} )  
                                  order by DES_TIPO_RETORNO ";
                    break;
                case 1:
                    CommandText = $@" SELECT TIPO_RETORNO,DES_TIPO_RETORNO
										  FROM VEI_TIPO_RETORNO
										 WHERE EMPRESA = {pFiltro.Empresa}";
                    break;

            }
            // The key column holds TIPO_RETORNO, a char code, so the key is flagged as text. Both
            // queries return code then description, matching the two captions set below.
            sel.fChaveTipoString = true;
            sel.fCampoChave = "Cód.";
            sel.fCampoDescricao = "Descrição";
            sel.Colunas = new string[] { "Cód.", "Descrição" };
            sel.fCommandText = CommandText;
            sel.fIndice = 0;
            sel.fMultiplaEscolha = MultiplaEscolha;
            sel.fSelecionados = pFiltro.Selecionados;
            return sel;
        }

        /// <summary>
        /// Normalizes a comma list of company codes before it is spliced into the IN clause. Each
        /// item is trimmed of spaces and single quotes and parsed as an invariant integer, so "'1',
        /// 2" becomes "1,2". A null or blank filter is returned as it came, and any item that is
        /// not an integer makes int.Parse throw.
        /// </summary>
        private static string ListaEmpresas(string filtro)
        {
            if (string.IsNullOrWhiteSpace(filtro))
                return filtro;
            return string.Join(",", filtro.Split(',')
                .Select(e => int.Parse(e.Trim().Trim('\''), NumberStyles.Integer, CultureInfo.InvariantCulture)
                    .ToString(CultureInfo.InvariantCulture)));
        }

        // COMANDO SELECT EMPRESA //
        public string GetSelectString()
        {
            return @"SELECT 
                        EMPRESA as Empresa, 
                        TIPO_RETORNO as TipoRetorno,
                        DES_TIPO_RETORNO as DesTipoRetorno, 
                        OBRIGATORIO as Obrigatorio, 
                        INATIVO_CONSULTAS as InativoConsultas,
						CONTROLA_EMPENHO ControlaEmpenho
                     FROM VEI_TIPO_RETORNO ";
        }

        // CRUD //
        public List<VeiTipoRetornoModel> GetVeiTipoRetorno(int empresa)
        {
            // The company is bound as a parameter, and rows come back ordered by code.
            string command = $@"{GetSelectString()} where EMPRESA = :empresa order by TIPO_RETORNO ";
            var data = DbContext.ObterLista<VeiTipoRetornoModel>(command, new { empresa = empresa });
            return data;
        }

        public List<VeiTipoRetornoModel> GetVeiTipoRetorno(int empresa, char tipoRetorno)
        {
            string command = $@"{GetSelectString()} where EMPRESA = :empresa AND TIPO_RETORNO = :tipoRetorno ";
            var data = DbContext.ObterLista<VeiTipoRetornoModel>(command, new { empresa = empresa, tipoRetorno = tipoRetorno});
            return data;
        }

        public void CriaRegistroVeiTipoRetorno(VeiTipoRetornoModel registro)
        {
            // Throws a 412 BeltaroException before anything is written when the company already
            // has this code.
            VerificaCodTipoRetorno(registro.TipoRetorno, registro.Empresa);
            string Command = @"INSERT INTO VEI_TIPO_RETORNO (
					EMPRESA,
					TIPO_RETORNO,
					DES_TIPO_RETORNO,
					OBRIGATORIO,
					INATIVO_CONSULTAS,
					CONTROLA_EMPENHO)
					VALUES (
					:Empresa,
					:TipoRetorno,
					:DesTipoRetorno,
					:Obrigatorio,
					:InativoConsultas,
					:ControlaEmpenho)";
            DbContext.Execute(Command, registro);
            // There is no prior row, so the new record is passed as both images; "I" marks an
            // insert.
            funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "I", "VEI_TIPO_RETORNO", $"{registro.Empresa}-{registro.TipoRetorno}", registro, registro);
        }

        public void AlteraRegistroVeiTipoRetorno(VeiTipoRetornoModel registro, char tipoRetornoOriginal)
        {
			// Read with the old code before the update, because the update may change TIPO_RETORNO
			// and the row would no longer match afterwards.
			List<VeiTipoRetornoModel> modelOriginal = GetVeiTipoRetorno(registro.Empresa, tipoRetornoOriginal);
            string Command = @"UPDATE VEI_TIPO_RETORNO SET 
						EMPRESA = :Empresa,
						TIPO_RETORNO = :TipoRetorno,
						DES_TIPO_RETORNO = :DesTipoRetorno,
						OBRIGATORIO = :Obrigatorio,
						INATIVO_CONSULTAS = :InativoConsultas,
						CONTROLA_EMPENHO = :ControlaEmpenho
					WHERE
						EMPRESA = :Empresa
					AND TIPO_RETORNO = :tipoRetornoOriginal";
            // An anonymous object is needed because the WHERE clause uses tipoRetornoOriginal,
            // which is not a model property. EMPRESA is set to the same value it is matched on.
            DbContext.Execute(Command, new {registro.Empresa, registro.TipoRetorno, registro.DesTipoRetorno,
                registro.Obrigatorio, registro.InativoConsultas, registro.ControlaEmpenho, tipoRetornoOriginal});
			// Logged under the old code, with the rows read earlier as the before image and the
			// incoming record as the after image.
			funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "A", "VEI_TIPO_RETORNO", $"{registro.Empresa}-{tipoRetornoOriginal}",  modelOriginal, registro);
		}

        public void ExcluiRegistroVeiTipoRetorno(int empresa, char tipoRetorno)
        {
            // Read before the delete so the log still has the removed row's contents; it is passed
            // as both images with "E".
            List<VeiTipoRetornoModel> model = GetVeiTipoRetorno(empresa, tipoRetorno);
			string Command = @"DELETE FROM VEI_TIPO_RETORNO WHERE EMPRESA = :empresa
					AND TIPO_RETORNO = :tipoRetorno";
			DbContext.Execute(Command, new{ empresa, tipoRetorno });
            funcoesGerais.GravaLogAlteracao(empresa, 1, "E", "VEI_TIPO_RETORNO", $"{empresa}-{tipoRetorno}", model, model);
        }			

		public void VerificaCodTipoRetorno(char tipoRetorno, int empresa)
        {
            string command = "SELECT TIPO_RETORNO FROM VEI_TIPO_RETORNO WHERE TIPO_RETORNO = :tipoRetorno AND EMPRESA = :empresa";
			// A non-null result means this company already uses the code.
			var data = DbContext.Obter<string>(command, new { tipoRetorno, empresa });
            if(data != null)
			{
				throw new BeltaroException("Código já existente!", null, 412);
			}
		}			
	}
}
