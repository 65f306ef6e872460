namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    /// <summary>
    /// Flags that tell the screen what to enable after a brand change.
    /// </summary>
    public class MarcaChangeResponseModel
    {
        public bool CalculaPisCofins { get; set; }
        public bool TipoTransacaoDespesas { get; set; }
        public bool RateioDespesa { get; set; }
        public bool Importar { get; set; }
        public bool NfRefNotaCancel { get; set; }
    }
}
