using System;
using MelveLin.DTO.VO;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// A CAC_INTERESSE row as read by CacInteresseModulo's full select (one per interest of a
    /// contact). PossibilidadeFechar goes from 0 (cold) to 3 (very hot).
    /// </summary>
    public class CacInteresseModelCompleta : CacInteresseBaseModel
    {
        public string Modelo { get; set; }
        public int? Ano { get; set; }
        public char? PretendidoNu { get; set; }
        public int QtdPretendida { get; set; }
        public int? PossibilidadeFechar { get; set; }
        public DateTime? DtaFechamento { get; set; }
        public double? Preco { get; set; }
        public char? TipoMoeda { get; set; }
        public string PlacaVeiInteresse { get; set; }
    }
}
