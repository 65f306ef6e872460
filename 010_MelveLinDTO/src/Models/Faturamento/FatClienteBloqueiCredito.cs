using System.ComponentModel;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Credit block of a client (FAT_CLIENTE.BLOQUEIO_CREDITO, '0' to '5'); the texts are those the
    /// queries show for each code.
    /// </summary>
    public enum FatClienteBloqueiCredito
    {
        [Description("Sem bloqueio")]
        SemBloqueio = 0,
        [Description("Crédito normal")]
        CreditoNormal = 1,
        [Description("Consultar antes")]
        ConsultarAntes = 2,
        [Description("Crédito suspenso")]
        CreditoSuspenso = 3,
        [Description("Advogado")]
        Advogado = 4,
        [Description("Venda suspensa")]
        VendaSuspensa = 5
    }
}
