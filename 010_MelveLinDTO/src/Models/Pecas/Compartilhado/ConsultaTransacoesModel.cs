namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    /// <summary>
    /// Carries the inputs for listing transactions. It holds the scope, CodCliente, Usuario, the
    /// CodVeiculo with its TributacaoVeiculo and NovoUsado values, and an optional
    /// IndicadorPresenca.
    /// </summary>
    public class ConsultaTransacoesModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? IndicadorPresenca { get; set; }
        public string CodVeiculo { get; set; }
        public int TributacaoVeiculo { get; set; }
        public int CodCliente { get; set; }
        public int Usuario { get; set; }
        public string NovoUsado { get; set; }
    }
}
