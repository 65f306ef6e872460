using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Request to open the FAA form. The limits in the examples are not enforced by attributes in
    /// this class.
    /// </summary>
    public class InicializaFaaRequestModel
    {
        /// <example>Empresa deve ter: len=6</example> 
        [Required]
        public int Empresa { get; set; }

        /// <example>Revenda deve ter: len=2</example> 
        [Required]
        public int Revenda { get; set; }

        /// <example>Usuario deve ter: min=1,len=6</example> 
        [Required]
        public int Usuario { get; set; }

        /// <example>Contato pode se repetir de acordo com a empresa e a revenda</example> 
        public int Contato { get; set; }

        /// <example>Modelo deve ter: maxLength=20</example> 
        public string Modelo { get; set; }

        /// <example>Veiculo deve ter: maxLength=20</example> 
        public string Veiculo { get; set; }

        /// <example>Cliente deve ter: maxLength=10 e deve estar na tabela PES_CLIENTE</example> 
        public int Cliente { get; set; }

        /// <example>ModeloTesteDrive deve ter: maxLength=20</example> 
        public string ModeloTesteDrive { get; set; }

        /// <summary>
        /// Non-nullable, so an absent date arrives as DateTime.MinValue, not null.
        /// </summary>
        public DateTime DtaTesteDrive { get; set; }
    }
     
    /// <summary>
    /// Settings returned when the FAA form opens. Each Visivel or Habilitado flag shows or enables
    /// one control. Texts and later flags have defaults, so an unset value keeps that label or
    /// stays on.
    /// </summary>
    public class InicializaFaaModel
    {
        /// <example>BloquearContatoEncerrado deve ter os valores: S ou N</example> 
        public bool BloquearContatoEncerrado { get; set; }

        /// <example>Marca deve ter: maxLength=4</example> 
        public string Marca { get; set; }

        /// <example>NomeMarca deve ter: maxLength=40</example> 
        public string NomeMarca { get; set; }

        ///<example>Familia deve ter: min=1,len=3</example> 
        public int Familia { get; set; }

        ///<example>Campo DesFamilia deve ter: maxLength=30</example> 
        public string DesFamilia { get; set; }
        
        /// <example>Modelo deve ter: maxLength=20</example> 
        public string Modelo { get; set; }

        /// <example>Campo DesModelo deve ter: maxLength=20</example> 
        public string DesModelo { get; set; }

        /// <example>Pacote deve ter: maxLength=10</example> 
        public string Pacote { get; set; }

        /// <example>Cor deve ter: maxLength=10</example> 
        public string Cor { get; set; }
        
        /// <example>Ano deve ter: range:0-9999</example> 
        public int Ano { get; set; }

        /// <example>Combustivel deve ter os valores: G,D</example> 
        public char? Combustivel { get; set; }
        
        ///<example>InteresseEm deve ter os valores: N ou U</example>
        public char? InteresseEm { get; set; }

        /// <example>Placa deve ter: maxLength=7</example> 
        public string Placa { get; set; }

        /// <example>Chassi deve ter: maxLength=17</example> 
        public string Chassi { get; set; }
        
        /// <example>CbFormaContato deve estar na tabela cac_forma_contato</example> 
        public int CbFormaContato { get; set; }

        /// <example>CbOrigemTrafego deve estar na tabela cac_tipo_origem</example> 
        public int CbOrigemTrafego { get; set; }

        /// <example>TipoContato deve ser 1 ou 2, sendo: 2-Interno e 1-Externo</example> 
        public long TipoContato { get; set; }

        /// <example>SubTipoContato deve estar na tabela cac_sub_tipo_contato de acordo com o TipoContato</example> 
        public long SubTipoContato { get; set; }
        
        /// <example>TorreVisivel deve ter os valores: S ou N, caso seja S precisa ter acesso ao end-point: BuscaTorre</example> 
        public bool TorreVisivel { get; set; }

        /// <example>Ativa/Desativa o botão BtnFicha</example> 
        public bool BtnFichaHabilitado { get; set; }

        /// <example>Quando for verdadeiro precisa ter acesso ao end-point: MV_AGENDA_TEST_DRIVE_ENABLE</example> 
        public bool BtnAgendaTestDriveVisivel { get; set; }

        /// <example>Ativa/Desativa o input QtdPretendida</example> 
        public bool EdtQtdPretendidaHabilitado { get; set; }

        /// <example>Quando for verdadeiro precisa ter acesso ao end-point: TAB_CGC_ENTREVISTA_RENNOTIA_ENABLE</example> 
        public bool TabEntrevistaRENNOTIAVisivel { get; set; }
        
        /// <example>Quando for verdadeiro precisa ter acesso ao end-point: TAB_CGC_FORMA_CONTATO_ENABLE</example> 
        public bool PnlFormaContatoVisivel { get; set; }

        /// <example>Quando for verdadeiro precisa ter acesso ao end-point: TAB_CGC_INFORMACOES_ADICIONAIS_ENABLE</example> 
        public bool TabInformacoesAdicionaisVisivel { get; set; }

        /// <example>Quando for verdadeiro precisa ter acesso ao end-point: TAB_CGC_INTERESSE_FINANCIAMENTO_ENABLE</example> 
        public bool TabFinanciamentoVisivel { get; set; }
        
        /// <example>Quando for verdadeiro precisa ter acesso ao end-point: TAB_CGC_INFORMACOES_FORMULARIO_ENABLE</example> 
        public bool TabInfAdicionalVisivel { get; set; }

        /// <example>Quando for verdadeiro precisa ter acesso ao end-point: TAB_CGC_VEICULO_INTERESSE_PRINCIPAL_ENABLE</example> 
        public bool PnlVeiculoInteresseVisivel { get; set; }
        
        /// <example>Quando for verdadeiro precisa ter acesso ao end-point: CGC_ID_DEPARTAMENTO_COMBO_ENABLE </example> 
        public bool GbxDepartamentoVisivel { get; set; }

        /// <example>Quando for verdadeiro precisa ter acesso ao end-point: TAB_CGC_VEICULO_INTERESSE_ENABLE e TabVeiculoInteresseTexto</example> 
        public bool GbxVeiculoInteresseVisivel { get; set; }

        /// <example>Quando for verdadeiro precisa ter acesso ao end-point: TAB_CGC_VEICULO_APRESENTADO_ENABLE</example> 
        public bool PnlVeiculoApresentadoVisivel { get; set; }

        /// <example>Quando for verdadeiro precisa ter acesso ao end-point: TAB_CGC_TEST_DRIVE_ENABLE</example> 
        public bool TabTestDriveVisivel { get; set; }
        
        /// <example>Quando for verdadeiro precisa ter acesso ao end-point: TAB_CGC_INFORMACOES_INTERESSE_VEICULO_ENABLE, TabVeiculoClienteTexto e GridVeiculoClienteTexto</example> 
        public bool PnlInformacoesVeiculoInteresseVisivel { get; set; }

        /// <example>Quando for verdadeiro precisa ter acesso ao end-point: TAB_CGC_SISTEMATICA_ENABLE</example> 
        public bool TabSistematicaVisivel { get; set; }

        /// <example>Ativa/Desativa o botão BtnSelVeiculo</example> 
        public bool BtnSelVeiculoHabilitado { get; set; }
        
        /// <example>Departamento deve estar na tabela cac_depart</example> 
        public int Departamento { get; set; }

        /// <example>TabVeiculoInteresseTexto é o nome da aba de veículo de interesse na tela FAA</example> 
        public string TabVeiculoInteresseTexto { get; set; } = "Veículo de Interesse";

        /// <example>TabVeiculoClienteTexto é o nome da aba de veículo do cliente na tela FAA</example> 
        public string TabVeiculoClienteTexto { get; set; } = "Veículo do Cliente (Bolsa)";

        /// <example>GridVeiculoClienteTexto é o nome do Grid do cliente na tela FAA</example> 
        public string GridVeiculoClienteTexto { get; set; } = "Veículo(s) do Cliente";
        
        /// <example>BtnProcuraVeiculoTexto é o texto do botão btnProcuraVeiculo_Click na tela FAA</example> 
        public string BtnProcuraVeiculoTexto { get; set; } = "Procurar Veículo";

        /// <example>Quando for verdadeiro precisa ter acesso ao end-point: MV_FAA_OPCIONAIS_MODELO_ENABLE</example> 
        public bool EdtModeloTesteDriveHabilitado { get; set; } = true;

        ///<example>Quando for verdadeiro precisa ter acesso ao end-point: MV_FAA_VEICULO_APRESENTADO_COMBO_ENABLE</example> 
        public bool CbxModeloTesteDriveHabilitado { get; set; } = true;

        /// <example>Quando for verdadeiro precisa ter acesso ao end-point: MV_FAA_VEICULO_APRESENTADO_BTN_ENABLE</example> 
        public bool BtnModeloTesteDriveHabilitado { get; set; } = true;

        /// <example>Quando for verdadeiro precisa ter acesso ao end-point: MV_FAA_TESTDRIVE_DATA_ENABLE</example> 
        public bool EdtDataTestDriveHabilitado { get; set; } = true;
        
        ///<example>Quando for verdadeiro precisa ter acesso ao end-point: MV_FAA_SEPARAR_NOVO_USADO</example> 
        public bool RgpInteresseEmVisivel { get; set; } = true;

        /// <example>Quando for verdadeiro precisa ter acesso ao end-point: MV_FAA_TIPO_MOEDA</example> 
        public bool RgpTipoMoedaVisivel { get; set; } = true;

        /// <example>Quando for verdadeiro precisa ter acesso ao end-point: MBDS_MOSTRAR_PRECO_NA_LISTINTERESSE</example> 
        public bool LblPrecoVisivel { get; set; } = true;

        /// <example>Quando for verdadeiro precisa ter acesso ao end-point: MBDS_MOSTRAR_PRECO_NA_LISTINTERESSE</example> 
        public bool DbPrecoVisivel { get; set; } = true;
    }
}
