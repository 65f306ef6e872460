namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class FinFluxoDeCaixaTotalTitulosModel
    {
    }
}
