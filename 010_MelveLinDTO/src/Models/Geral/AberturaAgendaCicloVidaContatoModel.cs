namespace MelveLin.DTO.Models.Geral
{
    public class AberturaAgendaCicloVidaContatoModel
    {
    }
}
