using System;

namespace MelveLin.DTO.Models.Peca
{
    /// <summary>
    /// The vehicle's last service from OFI_FICHA_PERIODICOS: date done (or due) and the service name.
    /// </summary>
    public class UltimoServicoModel
    {
        public DateTime? DataUltServico { get; set; }
        public string DescricaoUltimoServico { get; set; }
    }
}
