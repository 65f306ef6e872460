namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// One option of a combo box, as display text plus a value string.
    /// </summary>
    public class ComboBoxAprovacaoPagamentoModel
    {
        
            public string Descricao { get; set; }
            public string Valor { get; set; }
    }
}
