/*
 * Fabricante record built from a new-values record and an identifying record. Every field is
 * copied from the first record, and the second record's code is kept as OriginalCodigoFabricante.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Pecas;

public class PecFabricanteUpdateModel : PecFabricanteModel{

	public int OriginalCodigoFabricante { get; set; }

	public PecFabricanteUpdateModel(PecFabricanteModel registroBase, PecFabricanteBaseModel registroOriginal) {

		// registroOriginal is read first, so a null argument throws before any field is copied.
		OriginalCodigoFabricante = registroOriginal.CodigoFabricante;

		CodigoFabricante = registroBase.CodigoFabricante;
		NomeFabricante = registroBase.NomeFabricante;
		CodigoTopmotive = registroBase.CodigoTopmotive;
		Ativo = registroBase.Ativo;
		UrlWebsite = registroBase.UrlWebsite;
		EMailContato = registroBase.EMailContato;

	}
}
