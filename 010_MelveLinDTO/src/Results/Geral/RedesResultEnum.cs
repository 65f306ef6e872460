/*
 * Contact network kinds 1 to 6; Linkedin is 6 although it is listed after Outros.
 */
namespace MelveLin.DTO.Results.Geral;

public enum RedesResultEnum
{
    Email = 1,
    Facebook = 2,
    Instagram = 3,
    Twitter = 4,
    Outros = 5,
    Linkedin = 6
}
