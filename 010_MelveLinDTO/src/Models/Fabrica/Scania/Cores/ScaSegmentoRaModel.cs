/*
 * Groups one order's records: a single RAA, RAB and RAC model plus a list of RAD models. Nothing
 * is initialized, so every member is null until assigned.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRaModel
    {
        public ScaSegmentoRaaModel SegmentoRaa { get; set; }
        public ScaSegmentoRabModel SegmentoRab { get; set; }
        public ScaSegmentoRacModel SegmentoRac { get; set; }
        public List<ScaSegmentoRadModel> SegmentoRad { get; set; }
    }
}
