namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
}
