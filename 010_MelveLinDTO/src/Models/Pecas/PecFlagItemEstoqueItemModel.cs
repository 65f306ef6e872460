/*
 * Adds a list of flag assignment rows to the inherited Id and Nome of PecFlagItemEstoqueModel.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Pecas;

public class PecFlagItemEstoqueItemModel : PecFlagItemEstoqueModel {

	public List<PecFlagsItemRevendaBaseModel> FlagsItemRevenda { get; set; }

}
