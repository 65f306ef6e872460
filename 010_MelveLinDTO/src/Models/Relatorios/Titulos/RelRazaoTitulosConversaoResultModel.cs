/*
 * One row of the RelRazaoTitulos result. Debito, Credito, ValAcrescimo and ValDesconto are
 * doubles. DataContabil, DataEmissao and DataVencimento are nullable, but DataInicial is not and
 * reads DateTime.MinValue when unset. Revenda, Departamento and Cliente are int codes with their
 * names in NomeDepartamento and NomeCliente, while Banco and Titulo are strings.
 */
namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class RelRazaoTitulosConversaoResultModel
    {
        public double Debito { get; set; }
        public double Credito { get; set; }
        public int NroOcorrencia { get; set; }
        public string Status { get; set; }
        public DateTime? DataContabil { get; set; }
        public int NroStatus { get; set; }
        public int Revenda { get; set; }
        public int Departamento { get; set; }
        public int Cliente { get; set; }
        public string Titulo { get; set; }
        public string Duplicata { get; set; }
        public double ValAcrescimo { get; set; }
        public double ValDesconto { get; set; }
        public DateTime DataInicial { get; set; }
        public string Tipo { get; set; }
        public string TipoCobranca { get; set; }
        public string Banco { get; set; }
        public string NomeDepartamento { get; set; }
        public string NomeCliente { get; set; }
        public DateTime? DataEmissao { get; set; }
        public DateTime? DataVencimento { get; set; }
        public string Historico { get; set; }
        public string PagarReceber { get; set; }
    }
}
