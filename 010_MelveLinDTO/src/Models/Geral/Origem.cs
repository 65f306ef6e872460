namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// The CodigoOrigem of a part selection opened by the mobile automatic reception (AberturaOSModulo).
    /// </summary>
    public enum Origem
    {
        // codes made out: no file shows them; set to the database's values
        MobileAcolhimentoAutomatico = 45
    }
}
