/*
 * Defines the data moved in the SCRM integration: a client-to-file pairing, a flat client record,
 * a run log with start and end times and sent and unsent files, connection parameters per Empresa
 * and Revenda, and vehicle records with chassis-to-file pairings. Properties are plain get/set
 * with no validation attributes. Dates that may be missing are nullable, while the log times are
 * not.
 */
using System;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    /// <summary>
    /// Property names are lower-case here, unlike the PascalCase names elsewhere in the file, so
    /// any mapping by name must use nomearquivo and cliente.
    /// </summary>
    public class ScaScrmClientesListResult
    {
        public string nomearquivo { get; set; }
        public int cliente { get; set; }
    }

    public class ScaScrmClientesDadosResult
    {
        public int    Cliente               {get;set;}    
        public string CnpjCpf               {get;set;}    
        public string RazaoSocial           {get;set;}    
        public string InscrEstadual         {get;set;}    
        public string TelefoneComercial     {get;set;}    
        public string Email                 {get;set;}    
        public string Fax                   {get;set;}    
        public string Endereco              {get;set;}    
        public string Pais                  {get;set;}    
        public string Bairro                {get;set;}    
        public string Estado                {get;set;}    
        public string Cep                   {get;set;}    
        public string Cidade                {get;set;}    
        public string DescricaoCidade       {get;set;}    
        public string DescricaoEstado       {get;set;}    
        public string DescricaoPais         {get;set;}    
        public string SituacaoCredito       {get;set;}    
        public DateTime? UltimaCompraPeca    {get;set;}    
        public DateTime? UltimaCompraOficina {get;set;}    
        public string StatusCliente         {get;set;}    
        public string Concessionaria        {get;set;}    
        public string TipoPessoa            {get;set;}    
        /// <summary>
        /// DtaCadastro and DtaUltimoMovimento are strings, while the purchase dates above are
        /// DateTime?, so these two keep whatever text format they were filled with.
        /// </summary>
        public string DtaCadastro           {get;set;}    
        public string DtaUltimoMovimento    {get;set;}    
        public string ScrmId                {get;set;}    
    }

    public class ScaScrmClientesLogResult
    {
        public string  Processo         {get;set;}
        public string  Error            {get;set;}
        /// <summary>
        /// Start and end times are not nullable, so one left unset stays at DateTime.MinValue.
        /// </summary>
        public DateTime HorarioInicio    {get;set;}
        public DateTime HorarioFim       {get;set;}
        public string  Origem           {get;set;}
        public string  Destino          {get;set;}
        /// <summary>
        /// Sent and unsent files are each held as one string, not as a list.
        /// </summary>
        public string  ArquivosEnviados    {get;set;}
        public string  ArquivosNaoEnviados {get;set;}
    }

    public class ScaScrmClientesParametrosResult
    {
        public int Empresa     {get;set;}
        public int Revenda     {get;set;}
        public string ScrmDiretorio{get;set;}
        public string ScrmUsuario  {get;set;}
        public string ScrmSenha    {get;set;}
        public string ScrmAmbiente {get;set;}
    }

    public class ScaIntegracaoScrmVeiculosResult
    {

        public string CnpjCpfCliente { get; set; }
        public string CodigoVeiculo { get; set; }
        public string Communicator { get; set; }
        public string NumeroMotor { get; set; }
        public string Concessionaria { get; set; }
        public DateTime? DataHoraFechamento { get; set; }
        public string NumeroPlaca { get; set; }
        public string Fabricante { get; set; }
        /// <summary>
        /// Year and mileage are int?, so a missing value stays null rather than 0.
        /// </summary>
        public int? AnoFabricacao { get; set; }
        public string NovoUsado { get; set; }
        public DateTime? DataProximoAgendamento { get; set; }
        public int? Quilometragem { get; set; }
        public DateTime? DataUltAtualizacaoKm { get; set; }
        public string Modelo { get; set; }
        public string NumeroChassi { get; set; }
        public string TipoGarantia { get; set; }
        public DateTime? DataFimGarantiaFabrica { get; set; }
        public DateTime? DataInicioGarantiaFabrica { get; set; }
        public string TipoProduto { get; set; }

    }

    /// <summary>
    /// Pairs a chassis with a file name, like ScaScrmClientesListResult does for a client.
    /// </summary>
    public class ScaIntegracaoScrmVeiculoChassis
    {
        public string NomeArquivo { get; set; }
        public string Chassi { get; set; }
    }


}
