/*
 * Flat vehicle data of a service order, with no JSON names. It holds strings for brand, vehicle,
 * plate, chassis, engine number, sale date, mileage and fuel, int years and an untyped
 * DataContext.
 */
using MelveLin.Infra;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.AspNetCore.Http;
using MelveLin.Utils;
using System.Net.Http;
using System.Net.Http.Headers;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class VeiculoServiceOrdersDto
    {
        public string InfOSVeicMarca {get;set;}
        public string InfOSVeic {get;set;}
        public string InfOSVeicPlaca {get;set;}
        public string InfOSVeicChassi {get;set;}
        /// <summary>
        /// Int years default to 0, so an unset year reads as 0 rather than null.
        /// </summary>
        public int InfOSVeicAnoFab {get;set;}
        public int InfOSVeicAnoMod {get;set;}
        public string InfOSVeicCor {get;set;}
        public string InfOSVeicNumMotor {get;set;}
        public string InfOSVeicDataVenda {get;set;}
        public string InfOSVeicQuilometragemAtual {get;set;}
        public string InfOSVeicCombustivelAtual {get;set;}
        public object DataContext { get;set; }
}}
