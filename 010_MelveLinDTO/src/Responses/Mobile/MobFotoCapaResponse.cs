/*
 * Adds a string Arquivo to the inherited cover-photo model.
 */
using MelveLin.DTO.Models.Mobile;

namespace MelveLin.DTO.Responses.Mobile;

public class MobFotoCapaResponse : MobFotoCapaModel
{
    public string Arquivo { get; set; }
}
