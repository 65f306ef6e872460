/*
 * Four strings for each entry in InfoPgto's RendIsento list; DtLaudo stays a string, not a
 * DateTime.
 */
namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010 {
    public class RendIsento {
        public string  TpIsencao { get; set; }
        public string  VlrIsento { get; set; }
        public string  DescRendimento { get; set; }
        public string  DtLaudo { get; set; }
    }
}
