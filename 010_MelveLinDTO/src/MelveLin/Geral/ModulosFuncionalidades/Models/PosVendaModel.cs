/*
 * Flat after-sales record for one contact: schedule times, service counts by kind with matching
 * payer sources, phones, delivery address, and the service order with its vehicle. It uses public
 * fields rather than properties, so tools that read only properties will not see them.
 */
using System;

namespace MelveLin.Geral.ModulosFuncionalidades.Models
{
    public class PosVendaModel
    {
        /// <summary>
        /// Nullable fields start null; the others start at 0, '\0' or DateTime.MinValue until set.
        /// </summary>
        public DateTime? HoraInicio = null;
        public DateTime? HoraFim = null;
        public long Contato;
        public char? GerarAgendaEntrega = null;
        public char FisJur;
        public char? AceitaContatado = null;
        /// <summary>
        /// Each Servico count pairs by suffix with a FontePagadora field below: Externo with EXT,
        /// Interno with INT, Garantia with GAR, Revisao with REV.
        /// </summary>
        public int ServicoExterno;
        public int ServicoInterno;
        public int ServicoGarantia;
        public int ServicoRevisao;
        public int? FontePagadoraEXT = null;
        public int? FontePagadoraREV = null;
        public int? FontePagadoraINT = null;
        public int? FontePagadoraGAR = null;
        public DateTime? DtaAgendamento = null;
        public string Chassi = null;
        public string SituacaoAgendamento = null;
        public int Lembrar;
        public int? AgendaDiasLembrar = null;
        public int? AgendaDiasPreAgenda = null;
        public int Vendedor;
        public int NroContatos;
        public int Departamento;
        public int Usuario;
        public int TotalContatos;
        public string Nome = null;
        /// <summary>
        /// Phones are split into area code and number, each nullable on its own.
        /// </summary>
        public int? DDDCelular = null;
        public long? Celular = null;
        public int? DDDTelefone = null;
        public long? Telefone = null;
        public string TipoviaEntrega = null;
        public string LogradouroEntrega = null;
        public string ComplementoEntrega = null;
        public string BairroEntrega = null;
        public int? CepEntrega = null;
        public string MunicipioEntrega = null;
        public string UFEntrega = null;
        public string Mailing = null;
        public int NroOS;
        public DateTime DtaEmissao;
        public DateTime? DtaPrometida = null;
        public string Placa = null;
        public int AnoFabricacao;
        public string DesModelo = null;
        public string Modelo = null;
        public string DesFamilia = null;
        public string NomeMarca = null;
    }
}
