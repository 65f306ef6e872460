/*
 * Groups one RCK record with lists of RCL, RCM and RCN records. No member is initialized, so the
 * record and the three lists are null until assigned.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRcModel
    {
        public ScaSegmentoRckModel SegmentoRck { get; set; }
        public List<ScaSegmentoRclModel> SegmentoRcl { get; set; }
        public List<ScaSegmentoRcmModel> SegmentoRcm { get; set; }
        public List<ScaSegmentoRcnModel> SegmentoRcn { get; set; }
    }
}
