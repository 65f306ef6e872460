namespace MelveLin.DTO.Models.Financeiro
{
    public class FiltroTituloControleBancario
    {
    }
}
