namespace MelveLin.DTO.Models.Oficina.Gestao
{
    /// <summary>
    /// Same shape as SelRegistroFamiliaVeiculoRequest without Empresa: Selecionados plus
    /// MultiplaEscolha.
    /// </summary>
    public class SelRegistroTipoRevisaoRequest
    {
        public string Selecionados { get; set; }
        public bool MultiplaEscolha { get; set; }
    }
}
