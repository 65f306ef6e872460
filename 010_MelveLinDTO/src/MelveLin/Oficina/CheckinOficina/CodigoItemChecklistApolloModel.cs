/*
 * One checklist item's result as submitted: Ok, Reparar and Atencao flags, an item code up to
 * 99999 and a note of at most 400 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.Oficina.CheckinOficina;

public class CodigoItemChecklistApolloModel
{
    [Range(0, 99999)]
    public int CodigoItemChecklist { get; set; }

    public bool Ok { get; set; }

    public bool Reparar { get; set; }

    public bool Atencao { get; set; }

    [MaxLength(400)]
    public string Observacao { get; set; }

    public string? DescricaoItem { get; set; }
}
