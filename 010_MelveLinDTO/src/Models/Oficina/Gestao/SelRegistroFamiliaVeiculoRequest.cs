namespace MelveLin.DTO.Models.Oficina.Gestao
{
    /// <summary>
    /// Empresa, a Selecionados string and a MultiplaEscolha flag that defaults to false.
    /// </summary>
    public class SelRegistroFamiliaVeiculoRequest
    {
        public int Empresa { get; set; }

        public string Selecionados { get; set; }

        public bool MultiplaEscolha { get; set; }
    }
}
