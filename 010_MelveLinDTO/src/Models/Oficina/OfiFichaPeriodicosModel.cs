using MelveLin.Utils.CNPComponentes;
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiFichaPeriodicosModel
    {
        /// <summary>
        /// CHASSI: Chassi do Veículo
        /// </summary>
        public string Chassi { get; set; }

        /// <summary>
        /// QUILOMETRAGEM: Quilometragem do Veículo
        /// </summary>
        public long Quilometragem { get; set; }

        /// <summary>
        /// QUANTIDADE_MESES: Quantidade de meses até a realização do Periódico
        /// </summary>
        public int QuantidadeMeses { get; set; }

        /// <summary>
        /// STATUS: Status da FPE:
        /// A-Aberto ------ R-Realizado ------ N-Não se aplica
        /// </summary>
        public char Status { get; set; }

        /// <summary>
        /// Bit indicando se foi realizado, de acordo com a STATUS
        /// </summary>
        public bool Realizado { get { return (Status == 'R') || (Status == 'N'); } }

        /// <summary>
        /// NOTA: (opcional)
        /// </summary>
        public char? Nota { get; set; }

        /// <summary>
        /// TIPO_REVISAO: Tipo da Revisão
        /// </summary>
        public int TipoRevisao { get; set; }

        /// <summary>
        /// DATA_PREVISTA: Data prevista para a realização da Revisão
        /// </summary>
        public DateTime? DataPrevista { get; set; }

        /// <summary>
        /// EMPRESA_CONTATO: Empresa da consultor que fez o contato
        /// </summary>
        public int? EmpresaContato { get; set; }

        /// <summary>
        /// REVENDA_CONTATO: Código da revenda da consultor que fez o contato
        /// </summary>
        public int? RevendaContato { get; set; }

        /// <summary>
        /// CONTATO: Id do consultor que fez o contato
        /// </summary>
        public int? Contato { get; set; }

        /// <summary>
        /// USUARIO: Código do usuário que atualizou a Ficha Periódica
        /// </summary>
        public int? Usuario { get; set; }

        /// <summary>
        /// DATA_ATUALIZACAO: Data em que o usuário fez a atualização
        /// </summary>
        public DateTime? DataAtualizacao { get; set; }

        /// <summary>
        /// TIPO_LANCAMENTO:
        /// A – Automático | M – Manual da Ficha
        /// </summary>
        public char? TipoLancamento { get; set; }

        /// <summary>
        /// Descrição de acordo com o TIPO_LANCAMENTO informado
        /// </summary>
        public string TipoLancamentoDescricao {
            get {
                // Any TipoLancamento other than 'A' or 'M', including null, yields a null
                // description.
                switch (TipoLancamento)
                {
                    case 'A':
                        return "Automático";
                    case 'M':
                        return "Manual";
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// DATA_REALIZACAO
        /// </summary>
        public DateTime? DataRealizacao { get; set; }

        /// <summary>
        /// Bit indicando que a manutenção está atrasada
        /// </summary>
        public bool Atrasado {
            get {
                // Only entries still pending can be overdue, meaning Status is neither 'R' nor 'N'
                // and a DataPrevista is set. Without a DataPrevista the result is always false.
                if (!Realizado && (DataPrevista != null))
                {
                    DateTime dataHojeSemHoras = DateTime.Now.Date;

                    // Compares the current local date, without the time of day, with the date of
                    // DataPrevista. A DataPrevista of today only counts as overdue from tomorrow
                    // on.
                    return (dataHojeSemHoras.CompareTo(DataPrevista.Value.Date) > 0);
                }

                return false;
            }
        }
    }

    /// <summary>
    /// Adds display fields to the periodic entry: names, service description, work order and kit
    /// codes. Realizado, Atrasado and TipoLancamentoDescricao are inherited unchanged.
    /// </summary>
    public class OfiFichaPeriodicosCompletoModel : OfiFichaPeriodicosModel
    {
        /// <summary>
        /// DESCRICAO_REVISAO_SERVICO
        /// </summary>
        public string DescricaoRevisaoServico { get; set; }

        /// <summary>
        /// NOME_CONSULTOR
        /// </summary>
        public string NomeConsultor { get; set; }

        /// <summary>
        /// NOME_USUARIO
        /// </summary>
        public string NomeUsuario { get; set; }

        /// <summary>
        /// MAO_DE_OBRA
        /// </summary>
        public string MaoDeObra { get; set; }

        /// <summary>
        /// NUMERO_OS
        /// </summary>
        public int? NroOs { get; set; }

        /// <summary>
        /// TIPO_SERVICO
        /// </summary>
        public string TipoServico { get; set; }

        /// <summary>
        /// EMPRESA_KIT
        /// </summary>
        public int? EmpresaKit { get; set; }

        /// <summary>
        /// KIT
        /// </summary>
        public int? Kit { get; set; }
    }
}
