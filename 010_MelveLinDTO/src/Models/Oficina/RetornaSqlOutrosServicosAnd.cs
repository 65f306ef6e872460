namespace MelveLin.DTO.Models.Oficina
{
    public class RetornaSqlOutrosServicosAnd
    {
        public int? NroLancamento { get; set; }
        public DateTime DtaInicioServico { get; set; }
        public int? NroOs { get; set; }
        public char ManterAberto { get; set; }
        public int Mecanico { get; set; }
        public int NroLancamentoSol { get; set; }
        public int NroSolicitacao { get; set; }
        public string TipoServico { get; set; }
        public DateTime? DtaAgendamento { get; set; }
        public DateTime? DtaEncerramento { get; set; }
        public char Encerrar { get; set; }
        public string Motivo { get; set; }
        public int Servico { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Sequencia { get; set; }
        public string AdicionalServico { get; set; }
        public string Contato { get; set; }
        public string DesResumida { get; set; }
        public string DetalhamentoEngenharia { get; set; }
        public string MaodeObra { get; set; }
        public string ModeloServico { get; set; }
        public string Nome { get; set; }
        public string ObsMecanico { get; set; }
        public decimal QtdFuturo { get; set; }
        public decimal Quantidade { get; set; }
        public string Situacao { get; set; }
        public string TipoHora { get; set; }
    }
}
