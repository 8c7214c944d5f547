<?xml version="1.0" encoding="utf-8"?>
<!-- The database page of the tree: its objects, each linking to its own page and holding the anchor the object pages link to. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8"/>
  <xsl:param name="Now"/>
  <xsl:param name="IsDemo" select="'false'"/>
  <!-- Prefix of the links to other objects. -->
  <xsl:variable name="base" select="'database.html'"/>

  <xsl:template name="notes">
    <xsl:if test="$IsDemo = 'true'"><p class="note">Generated using the demo version.</p></xsl:if>
    <xsl:if test="$Now != ''"><p class="note">(Last updated on <xsl:value-of select="$Now"/>)</p></xsl:if>
  </xsl:template>

  <xsl:template name="link">
    <xsl:param name="s"/><xsl:param name="n"/><xsl:param name="t" select="concat($s, '.', $n)"/>
    <a href="{$base}#{$s}.{$n}"><xsl:value-of select="$t"/></a>
  </xsl:template>

  <xsl:template name="rows">
    <xsl:if test="RowCount != ''">
      <i> (<xsl:value-of select="format-number(RowCount, '#,##0')"/> row<xsl:if test="RowCount != 1">s</xsl:if>)</i>
    </xsl:if>
  </xsl:template>

  <xsl:template match="Description"><p class="desc"><xsl:value-of select="."/></p></xsl:template>

  <xsl:template match="Description" mode="row">
    <xsl:param name="span"/>
    <tr class="desc"><td colspan="{$span}"><xsl:value-of select="."/></td></tr>
  </xsl:template>

  <xsl:template match="/">
    <html>
      <head>
        <meta charset="utf-8"/>
        <title><xsl:value-of select="Database/Name"/></title>
        <link rel="stylesheet" href="reset.css"/>
        <link rel="stylesheet" href="style.css"/>
      </head>
      <body>
        <h1><xsl:value-of select="Database/Name"/></h1>
        <xsl:apply-templates select="Database/Description[. != '']"/>
        <xsl:call-template name="notes"/>
        <xsl:if test="Database/Schemas/Schema">
          <h3>Schemas</h3>
          <ul class="list"><xsl:for-each select="Database/Schemas/Schema"><xsl:sort select="Name"/><li><b><xsl:value-of select="Name"/></b><xsl:apply-templates select="Description[. != '']"/></li></xsl:for-each></ul>
        </xsl:if>
        <xsl:apply-templates select="Database/Tables[Table]|Database/Views[View]|Database/Procedures[Procedure]|Database/Functions[Function]" mode="contents"/>
      </body>
    </html>
  </xsl:template>

  <xsl:template match="Tables|Views|Procedures|Functions" mode="contents">
    <h3><xsl:value-of select="name()"/></h3>
    <ul class="list">
      <xsl:for-each select="*">
        <xsl:sort select="Schema"/><xsl:sort select="Name"/>
        <li id="{Schema}.{Name}">
          <a href="{SchemaID}.{ObjectID}.html"><xsl:value-of select="concat(Schema, '.', Name)"/></a>
          <xsl:call-template name="rows"/>
          <xsl:apply-templates select="Description[. != '']"/>
        </li>
      </xsl:for-each>
    </ul>
  </xsl:template>
</xsl:stylesheet>
