using System;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// One row of customer history. DesAgendaTipo is derived from AgendaTipoProv and is not stored.
    /// </summary>
    public class HistoricoClienteRetorno
    {
        /// <summary>
        /// Código da Empresa
        /// <br>Campo CAC_FICHA.EMPRESA</br>
        /// </summary>
        public int Empresa { get; set; }
        /// <summary>
        /// Código da Concessionária
        /// <br>Campo CAC_FICHA.REVENDA</br>
        /// </summary>
        public int Revenda { get; set; }
        /// <summary>
        /// Código do contato
        /// <br>Campo CAC_FICHA.CONTATO</br>
        /// </summary>
        public long Contato { get; set; }
        /// <summary>
        /// Forma de Contato
        /// <br>Campo CAC_FORMA_CONTATO.DESCRICAO</br>
        /// </summary>
        public string DesFormaContato { get; set; }
        /// <summary>
        /// Codigo do Cliente
        /// <br>Campo CAC_FICHA.CLIENTE</br>
        /// </summary>
        public long Cliente { get; set; }
        /// <summary>
        /// Data da providência
        /// <br>Campo CAC_PROVIDENCIA.DTA_PROVIDENCIA</br>
        /// </summary>
        public DateTime DtaProvidencia { get; set; }
        /// <summary>
        /// Código do Usuário
        /// <br>Campo CAC_PROVIDENCIA.USUARIO</br>
        /// </summary>
        public int Usuario { get; set; }
        /// <summary>
        /// Data do Próximo Contato 
        /// <br>Campo CAC_PROVIDENCIA.DTA_NOVO_CONTATO</br>
        /// </summary>
        public DateTime? DtaNovoContato { get; set; }
        /// <summary>
        /// Login do usuario
        /// <br>Campo CAC_PROVIDENCIA.LOGIN</br>
        /// </summary>
        public string Login { get; set; }
        /// <summary>
        /// Campo temporário que armazena o valor do campo [AGENDA_TIPO_PROV], para que depois seja retornado a descrição da opção selecionada.
        /// <br>Campo CAC_CONFIGURACOES_CRM.AGENDA_TIPO_PROV</br>
        /// </summary>
        public char? AgendaTipoProv { get; set; }
        /// <summary>
        /// Retorna a descrição da opção selecionada a partir do valor do campo [AGENDA_TIPO_PROV]
        /// </summary>
        public string DesAgendaTipo
        {
            // Computed on every read. Changing AgendaTipoProv changes this text immediately.
            get
            {
                // Maps each scheduling code to its label. Null or any code not listed yields an
                // empty string, never null. For example 'T' gives "Venda Perdida" and 'X' gives
                // "". Codes are case-sensitive, so 'v' also gives "".
                return AgendaTipoProv switch
                {
                    'V' => "Proposta Veículo",
                    'O' => "Abertura de O.S",
                    'P' => "Atend. Balcão",
                    'A' => "Agendamento/Atendimento Oficina",
                    'T' => "Venda Perdida",
                    'R' => "Inclusão Ciclo",
                    '2' => "Agend. Lembrado",
                    '1' => "Agend. Confirmado",
                    'M' => "Diversos",
                    _ => "",
                };
            }
        }
        /// <summary>
        /// Campo temporário que armazena o valor do campo [ORIGEM]
        /// <br>Campo CAC_CONFIGURACOES_CRM.ORIGEM</br>
        /// </summary>
        public char? Origem { get; set; }
        /// <summary>
        /// Usuario que efetuou o encaminhamento da classificação
        /// <br>Campo CAC_PROVIDENCIA.USUARIO_ENCAMINHADO</br>
        /// </summary>
        public string UsuarioEncaminhado { get; set; }
        /// <summary>
        /// Descrição da providência
        /// <br>Campo CAC_PROVIDENCIA.DES_PROVIDENCIA</br>
        /// </summary>
        public string DesProvidencia { get; set; }
        /// <summary>
        /// Nome abreviado do contato
        /// <br>Campo CAC_FICHA.NOME_ABREV</br>
        /// </summary>
        public string NomeAbrev { get; set; }
        /// <summary>
        /// Identificação da ficha
        /// <br>Campo CAC_FICHA.IDENTIFICACAO</br>
        /// </summary>
        public char Identificacao { get; set; }
        /// <summary>
        /// Descrição do motivo
        /// <br>Campo CAC_FICHA.DES_MOTIVO</br>
        /// </summary>
        public string DesMotivo { get; set; }
        /// <summary>
        /// Descrição da situação do contato
        /// <br>Campo CAC_FICHA.SITUACAO</br>
        /// </summary>
        public string Situacao { get; set; }
    }
}
