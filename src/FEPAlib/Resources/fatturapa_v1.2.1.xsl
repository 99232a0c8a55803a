<?xml version="1.0" encoding="UTF-8"?>
<!--
  Foglio di stile essenziale per la FatturaPA v1.2: mostra intestazione, cedente e cessionario,
  righe di dettaglio, riepilogo IVA, totale e allegati di ogni documento del file.
-->
<xsl:stylesheet version="1.0"
    xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns:p="http://ivaservizi.agenziaentrate.gov.it/docs/xsd/fatture/v1.2">

  <xsl:output method="html" encoding="UTF-8" indent="yes"/>

  <xsl:template match="/">
    <html>
      <head>
        <title>Fattura elettronica - versione 1.2</title>
        <style type="text/css">
          body { font-family: Arial, Helvetica, sans-serif; font-size: 10pt; }
          table { border-collapse: collapse; margin-bottom: 12px; }
          th, td { border: 1px solid #999; padding: 2px 6px; text-align: left; }
          td.num { text-align: right; }
          h2 { font-size: 12pt; margin-top: 18px; }
        </style>
      </head>
      <body>
        <h1>Fattura elettronica - versione 1.2</h1>
        <xsl:apply-templates select="p:FatturaElettronica"/>
      </body>
    </html>
  </xsl:template>

  <xsl:template match="p:FatturaElettronica">
    <xsl:variable name="dt" select="FatturaElettronicaHeader/DatiTrasmissione"/>
    <h2>Dati trasmissione</h2>
    <table>
      <tr><th>Versione</th><td><xsl:value-of select="@versione"/></td></tr>
      <tr><th>Trasmittente</th><td><xsl:value-of select="$dt/IdTrasmittente/IdPaese"/><xsl:value-of select="$dt/IdTrasmittente/IdCodice"/></td></tr>
      <tr><th>Progressivo invio</th><td><xsl:value-of select="$dt/ProgressivoInvio"/></td></tr>
      <tr><th>Formato</th><td><xsl:value-of select="$dt/FormatoTrasmissione"/></td></tr>
      <tr><th>Codice destinatario</th><td><xsl:value-of select="$dt/CodiceDestinatario"/></td></tr>
      <tr><th>PEC destinatario</th><td><xsl:value-of select="$dt/PECDestinatario"/></td></tr>
    </table>
    <h2>Cedente / prestatore</h2>
    <xsl:apply-templates select="FatturaElettronicaHeader/CedentePrestatore/DatiAnagrafici"/>
    <h2>Cessionario / committente</h2>
    <xsl:apply-templates select="FatturaElettronicaHeader/CessionarioCommittente/DatiAnagrafici"/>
    <xsl:apply-templates select="FatturaElettronicaBody"/>
  </xsl:template>

  <xsl:template match="DatiAnagrafici">
    <table>
      <tr>
        <th>Nome</th>
        <td>
          <xsl:value-of select="Anagrafica/Denominazione"/>
          <xsl:value-of select="Anagrafica/Cognome"/>
          <xsl:if test="Anagrafica/Nome"><xsl:text> </xsl:text><xsl:value-of select="Anagrafica/Nome"/></xsl:if>
        </td>
      </tr>
      <xsl:if test="IdFiscaleIVA">
        <tr><th>Partita IVA</th><td><xsl:value-of select="IdFiscaleIVA/IdPaese"/><xsl:value-of select="IdFiscaleIVA/IdCodice"/></td></tr>
      </xsl:if>
      <xsl:if test="CodiceFiscale">
        <tr><th>Codice fiscale</th><td><xsl:value-of select="CodiceFiscale"/></td></tr>
      </xsl:if>
    </table>
  </xsl:template>

  <xsl:template match="FatturaElettronicaBody">
    <xsl:variable name="doc" select="DatiGenerali/DatiGeneraliDocumento"/>
    <h2>Documento <xsl:value-of select="$doc/TipoDocumento"/> n. <xsl:value-of select="$doc/Numero"/> del <xsl:value-of select="$doc/Data"/></h2>
    <table>
      <tr><th>N.</th><th>Descrizione</th><th>Quantit&#224;</th><th>U.M.</th><th>Prezzo unitario</th><th>Aliquota IVA</th><th>Prezzo totale</th></tr>
      <xsl:for-each select="DatiBeniServizi/DettaglioLinee">
        <tr>
          <td><xsl:value-of select="NumeroLinea"/></td>
          <td><xsl:value-of select="Descrizione"/></td>
          <td class="num"><xsl:value-of select="Quantita"/></td>
          <td><xsl:value-of select="UnitaMisura"/></td>
          <td class="num"><xsl:value-of select="PrezzoUnitario"/></td>
          <td class="num"><xsl:value-of select="AliquotaIVA"/><xsl:value-of select="Natura"/></td>
          <td class="num"><xsl:value-of select="PrezzoTotale"/></td>
        </tr>
      </xsl:for-each>
    </table>
    <table>
      <tr><th>Aliquota IVA</th><th>Imponibile</th><th>Imposta</th></tr>
      <xsl:for-each select="DatiBeniServizi/DatiRiepilogo">
        <tr>
          <td class="num"><xsl:value-of select="AliquotaIVA"/><xsl:value-of select="Natura"/></td>
          <td class="num"><xsl:value-of select="ImponibileImporto"/></td>
          <td class="num"><xsl:value-of select="Imposta"/></td>
        </tr>
      </xsl:for-each>
    </table>
    <table>
      <tr><th>Divisa</th><td><xsl:value-of select="$doc/Divisa"/></td></tr>
      <tr><th>Totale documento</th><td class="num"><xsl:value-of select="$doc/ImportoTotaleDocumento"/></td></tr>
    </table>
    <xsl:if test="Allegati">
      <h2>Allegati</h2>
      <table>
        <xsl:for-each select="Allegati">
          <tr><td><xsl:value-of select="NomeAttachment"/></td><td><xsl:value-of select="DescrizioneAttachment"/></td></tr>
        </xsl:for-each>
      </table>
    </xsl:if>
  </xsl:template>

</xsl:stylesheet>
