/*
 * Builds the settings for a single-choice supplier lookup keyed by a numeric code. It lists
 * clients flagged F or A in CLIFOR, with their CNPJ, ordered by name, and preselects the given
 * value.
 */
using System.Linq;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Faturamento.Modulo
{
	public class FatClienteSelRegistroModulo : BuscaSelRegistro
	{
		public static SelRegistro SelRegistroFornecedor(string fornecedorSelecionado = "")
		{
			SelRegistro selRegistro = new SelRegistro();
			selRegistro.fChaveTipoString = false;
			selRegistro.fCampoChave = "Cód.Fornecedor;Nome";
			selRegistro.fSeparadorCampo = ".";
			selRegistro.fSeparadorRegistro = ", ";
			// The left join keeps clients that have no FAT_PESSOA_JURIDICA row; for them the CNPJ
			// column comes back null.
			selRegistro.fCommandText =
				@" select FC.CLIENTE,
						 FPJ.CGC,
						 FC.NOME
					from FAT_CLIENTE FC left join FAT_PESSOA_JURIDICA FPJ on(FC.CLIENTE = FPJ.CLIENTE) 
					where (FC.CLIFOR = 'F' 
					or   FC.CLIFOR = 'A') 
				  order by FC.NOME";
			selRegistro.Colunas = new string[] { "Cód.Fornecedor", "CNPJ", "Nome" };
			selRegistro.fIndice = 0;
			selRegistro.fMultiplaEscolha = false;
			selRegistro.fSelecionados = fornecedorSelecionado;

			return selRegistro;
		}
	}
}
