using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VEP.Contatos
{
    /// <summary>
    /// One scheduled contact with contact and status codes and derived texts for display.
    /// </summary>
    public class ContatosAgendaModel
    {
        /// <summary>
        /// Empresa
        /// </summary>
        [Range(0, 999999)]
        public int Empresa { get; set; }
        /// <summary>
        /// Revenda
        /// </summary>
        [Range(0, 99)]
        public int Revenda { get; set; }
        /// <summary>
        /// Contato
        /// </summary>
        public long Contato { get; set; }
        /// <summary>
        /// Situação do contato
        /// </summary>
        /// <example>C --> Continuar(Retornar)  I --> Iniciar  R --> Resgate  N --> Orçamento  P --> Andamento</example>
        [RegularExpression("[CIRNP]", ErrorMessage = "C --> Continuar(Retornar)  I --> Iniciar  R --> Resgate  N --> Orçamento  P --> Andamento")]
        public char SituacaoCon { get; set; }
        /// <summary>
        /// Descrição da situação do contato
        /// </summary>
        public string DescricaoSituacaoContato
        {
            get
            {
                // Any code outside R, C, N and P, including 'I', is shown as "Iniciar".
                if (SituacaoCon == 'R')
                {
                    return "Resgate";
                }
                else if (SituacaoCon == 'C')
                {
                    return "Retornar";
                }
                else if (SituacaoCon == 'N')
                {
                    return "Orçamento";
                }
                else if (SituacaoCon == 'P')
                {
                    return "Andamento";
                }
                else
                {
                    return "Iniciar";
                }
            }
        }
        /// <summary>
        /// Código do Cliente
        /// </summary>
        public int Cliente { get; set; }
        /// <summary>
        /// Nome do Cliente
        /// </summary>
        public string Nome { get; set; }
        /// <summary>
        /// Próximo contato
        /// </summary>
        public DateTime ProximoContato { get; set; }
        /// <summary>
        /// Ativo / Passivo
        /// </summary>
        /// <example>A --> Ativo  P --> Passivo</example>
        [RegularExpression("[AP]", ErrorMessage = "A --> Ativo  P --> Passivo")]
        public char AtivoPassivo { get; set; }
        /// <summary>
        /// Ativo / Receptivo
        /// </summary>
        public string AtivoReceptivo { get; set; }
        /// <summary>
        /// Origem
        /// </summary>
        /// <example>C --> Consórcio  E --> Entradas G --> Seguro M --> Manual  O --> Oficina P --> Peças  R --> Revisão S --> Pesquisa Satisfação T --> Telefone V --> Veículos K --> Atualização de KM</example>
        [RegularExpression("[CEGMOPRSTVK]", ErrorMessage = "C --> Consórcio  E --> Entradas G --> Seguro M --> Manual  O --> Oficina P --> Peças  R --> Revisão S --> Pesquisa Satisfação T --> Telefone V --> Veículos K --> Atualização de KM")]
        public char Origem { get; set; }
        /// <summary>
        /// Descrição da origem
        /// </summary>
        public string DescricaoOrigem { get; set; }
        /// <summary>
        /// Descrição contato
        /// </summary>
        [MaxLength(2000)]
        public string DescricaoContato { get; set; }
        /// <summary>
        /// Data visitada agenda
        /// </summary>
        public DateTime? DataVisitaAgendada { get; set; }
        /// <summary>
        /// Pré-Análise
        /// </summary>
        /// <example>S --> Sim  N --> Não</example>
        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public char? PreAnalise { get; set; }
        /// <summary>
        /// Novo usado
        /// </summary>
        public char? NovoUsado { get; set; }
        /// <summary>
        /// Questionário
        /// </summary>
        public long? Questionario { get; set; }
        /// <summary>
        /// Pós venda
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public char PosVenda { get; set; }
        /// <summary>
        /// Quantidade de dias
        /// </summary>
        public int QuantidadeDias { get; set; }
        /// <summary>
        /// Data do contato
        /// </summary>
        public DateTime DataContato { get; set; }
        /// <summary>
        /// Descrição da origem do trafego
        /// </summary>
        public string DescricaoOrigemTrafego { get; set; }
        /// <summary>
        /// Modelo que esta tendo interesse
        /// </summary>
        public string ModeloInteresse { get; set; }
        /// <summary>
        /// Proposta
        /// </summary>
        public int? Proposta { get; set; }
        /// <summary>
        /// Login do vendedor
        /// </summary>
        public string Login { get; set; }
        /// <summary>
        /// Dia do aniversário
        /// </summary>
        public int ? DiaAniversario { get; set; }
        /// <summary>
        /// Mês do aniversário
        /// </summary>
        public int? MesAniversario { get; set; }
        /// <summary>
        /// Cliente aniversariante
        /// </summary>
        public string Aniversariante
        {
            get
            {
                // Null unless both month and day exist; a match on today's local date gives "SIM".
                if (MesAniversario.HasValue)
                {
                    if (DiaAniversario.HasValue)
                    {
                        if (MesAniversario.Value == DateTime.Now.Month)
                        {
                            if (DiaAniversario.Value == DateTime.Now.Day)
                            {
                                return  "SIM";
                            }
                        }
                        // Text differs from the "NÃO" spelling, so callers must compare against
                        // "SIM" only.
                        return "NÂO";
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Telefone
        /// </summary>
        public string Telefone
        {
            get
            {
                // Joins with a space and returns text even when only one part exists.
                if (DDDTelefone.HasValue || NumeroBaseTelefone.HasValue)
                {
                    return $"{DDDTelefone} {NumeroBaseTelefone}";
                }
                return null;
            }
        }
        /// <summary>
        /// Número telefone do cliente
        /// </summary>
        public long? NumeroBaseTelefone { get; set; }
        /// <summary>
        /// DDD Telefone
        /// </summary>
        public int? DDDTelefone { get; set; }
        /// <summary>
        /// Celular
        /// </summary>
        public string Celular
        {
            get
            {
                // Same rule as the phone: null only when both parts are missing.
                if (DDDCelular.HasValue || NumeroBaseCelular.HasValue)
                {
                    return $"{DDDCelular} {NumeroBaseCelular}";
                }
                return null;
            }
        }
        /// <summary>
        /// Número celular do cliente
        /// </summary>
        public long? NumeroBaseCelular { get; set; }
        /// <summary>
        /// DDD Celular
        /// </summary>
        public int? DDDCelular { get; set; }
        /// <summary>
        /// Descrição de frotista
        /// </summary>
        public string Frotista { get; set; }
        /// <summary>
        /// Campanha
        /// </summary>
        public string Campanha { get; set; }
        /// <summary>
        /// Manifestação ou Procon
        /// </summary>
        public string Procon { get; set; }
        /// <summary>
        /// Representa a quantidade de providências que esse contato está envolvida
        /// </summary>
        public int Providencias { get; set; }
        /// <summary>
        /// Sub tipo trafego
        /// </summary>
        public string SubTipoTrafego { get; set; }
        /// <summary>
        /// Atenção vendedor
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public char? AtencaoVendedor { get; set; }
        /// <summary>
        /// Próximo contato Perseguidora
        /// </summary>
        public DateTime? ProximoContatoPerseguidora { get; set; }
        /// <summary>
        /// Problema expedição
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
        public char ProblemaExpedicao { get; set; }
        /// <summary>
        /// Status da providência
        /// </summary>
        /// <example>A --> Aguardando Pedido; S --> Nota Recebida; P --> Pedido Gerado; N --> Não</example>
        [RegularExpression("[ASPN]", ErrorMessage = "A --> Aguardando Pedido; S --> Nota Recebida; P --> Pedido Gerado; N --> Não")]
        public char StatusProvidencia { get; set; }
        /// <summary>
        /// Descrição do status da providência
        /// </summary>
        public string DescricaoStatusProvidencia
        {
            get
            {
                // 'N' and unknown codes have no description and return null.
                if(StatusProvidencia == 'A')
                {
                    return "Aguardando Pedido";
                }
                else if (StatusProvidencia == 'S')
                {
                    return "Nota Recebida";
                }
                else if (StatusProvidencia == 'P')
                {
                    return "Pedido Gerado";
                }
                return null;
            }
        }
        /// <summary>
        /// Lista de ícones do cliente
        /// </summary>
        /// <example>A --> Aniversariante</example>
        [RegularExpression("[A]", ErrorMessage = "A --> Aniversariante")]
        public List<char> IconeCliente
        {
            // A new list is built on every read; only 'A' for a birthday is ever added.
            get
            {
                List<char> iconeCliente = new List<char>();

                if (Aniversariante == "SIM")
                {
                    iconeCliente.Add('A');
                }

                return iconeCliente;
            }
        }
    }
}
