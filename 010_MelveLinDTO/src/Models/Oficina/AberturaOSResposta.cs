namespace MelveLin.DTO.Models.Oficina
{
    public class AberturaOSResposta
    {
        public string MensagemCliente { get; set; }
        public int NroOS { get; set; }
        public int NroOSExt { get; set; }
        public bool TelaCheckListVeiculo { get; set; }
        public string CheckListVeiculoCodContato { get; set; }
        public int NroOSGar { get; set; }
        public int NroOSInt { get; set; }
        public int NroOSRev { get; set; }
        public int NrosOSGar { get; set; }
    }
}
