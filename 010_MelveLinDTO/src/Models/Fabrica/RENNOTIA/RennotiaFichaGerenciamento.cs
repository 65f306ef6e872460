/*
 * Holds a management sheet for one service order: visit details, vehicle, mileage, mechanic and a
 * list of defects, each with its part, report and corrective measure. Defeitos has no initializer,
 * so it is null until assigned and must be checked before iterating. AmpliacaoServico is set to
 * false, which is the same as the bool default.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RENNOTIAFichaGerenciamentoModel
    {
        public string TipoAtendimento { get; set; }
        public long Contato { get; set; }
        public int NroOs { get; set; }
        public DateTime DataEntrada { get; set; }
        public DateTime? DataSaida { get; set; }
        public string Modelo { get; set; }
        public string Chassi { get; set; }
        public int Km { get; set; }
        public List<RENNOTIAFichaGerenciamentoDefeitoModel> Defeitos { get; set; }
        public int Mecanico { get; set; }
        public int? IdAssinatura { get; set; }
        public bool AmpliacaoServico { get; set; } = false;
        public string Causa { get; set; }
        public string MedidaCorretiva { get; set; }
    }

    public class RENNOTIAFichaGerenciamentoDefeitoModel
    {
        public string Descricao { get; set; }
        public string PecaCausadora { get; set; }
        public string Denominacao { get; set; }
        public string DocumentoTipis { get; set; }
        public string Laudo { get; set; }
        public string MedidaCorretiva { get; set; }
    }
}
