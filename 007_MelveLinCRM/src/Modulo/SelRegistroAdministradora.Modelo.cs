/*
 * Builds a single-choice selection dialog listing each financing company (FAT_FINANCEIRA) with its
 * client code and name. The dialog is loaded before it is returned.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;

namespace MelveLin.CRM.Modulo
{
	public class SelRegistroAdministradoraModelo
	{
		public SelRegistro SelRegistroAdministradora()
		{
			string ldCommandText = @"SELECT F.CLIENTE, C.NOME FROM FAT_FINANCEIRA F JOIN FAT_CLIENTE C ON F.CLIENTE = C.CLIENTE";

			// The key is made from both columns, Cliente and Nome, and joined with ";". Only one
			// row can be picked.
			SelRegistro lSelRegistro = new SelRegistro
			{
				fCampoChave = "Cliente;Nome",
				fCaption = "Selecione um Indice",
				fSeparadorRegistro = ",",
				fChaveTipoString = false,
				Colunas = new string[]{"Cliente", "Nome"},
				fCommandText = ldCommandText,
				fMultiplaEscolha = false,
				fIndice = 0
			};

			// Runs fCommandText and fills the selector, so the caller receives it already loaded.
			lSelRegistro.execute();
			return lSelRegistro;
		}
	}

}
