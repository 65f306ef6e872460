/*
 * Plain request keys: company, dealer, optional seller, calculation date and user, with no
 * validation attributes.
 */
using System;

namespace MelveLin.DTO.Models.VEP
{
    public class RequestModel
    {
        public int Empresa {  get; set; }
        public int Revenda {  get; set; }
        public long? Vendedor {  get; set; }
        public DateTime DataCalculo { get; set; }
        public int Usuario { get; set; }
    }
}
