<?xml version="1.0" encoding="utf-8"?>
<!-- The page of one view. -->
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
        <title><xsl:value-of select="concat(*/Schema, '.', */Name)"/></title>
        <link rel="stylesheet" href="reset.css"/>
        <link rel="stylesheet" href="style.css"/>
      </head>
      <body>
        <xsl:apply-templates select="View"/>
        <xsl:call-template name="notes"/>
      </body>
    </html>
  </xsl:template>

  <xsl:template name="head">
    <xsl:param name="kind"/>
    <h2 id="{Schema}.{Name}"><xsl:value-of select="concat($kind, ' ', Schema, '.', Name)"/><xsl:call-template name="rows"/></h2>
    <xsl:apply-templates select="Description[. != '']"/>
  </xsl:template>

  <xsl:template match="View">
    <div class="object">
      <xsl:call-template name="head"><xsl:with-param name="kind" select="'View'"/></xsl:call-template>
      <table class="grid">
        <tr><th>Column</th><th>Data Type</th><th>Nullable</th></tr>
        <xsl:for-each select="Columns/Column">
          <xsl:sort select="Position" data-type="number"/>
          <tr><td><xsl:value-of select="Name"/></td><td><xsl:value-of select="DataType"/></td><td class="c"><xsl:if test="IsNullable = 'true'">X</xsl:if></td></tr>
          <xsl:apply-templates select="Description[. != '']" mode="row"><xsl:with-param name="span" select="3"/></xsl:apply-templates>
        </xsl:for-each>
      </table>
      <xsl:apply-templates select="Triggers[Trigger]"/>
      <xsl:apply-templates select="UsedBy[Usage]"/>
      <xsl:apply-templates select="Uses[Usage]"/>
    </div>
  </xsl:template>

  <xsl:template match="Triggers">
    <h3>Triggers</h3>
    <ul class="list">
      <xsl:for-each select="Trigger">
        <xsl:sort select="Name"/>
        <xsl:variable name="e"><xsl:if test="IsInsert = 'true'">, Insert</xsl:if><xsl:if test="IsUpdate = 'true'">, Update</xsl:if><xsl:if test="IsDelete = 'true'">, Delete</xsl:if></xsl:variable>
        <li id="{../../Schema}.{Name}">
          <b><xsl:value-of select="Name"/></b>
          <i> (<xsl:if test="IsInsteadOf = 'true'">Instead Of</xsl:if><xsl:if test="IsInsteadOf != 'true'">After</xsl:if><xsl:value-of select="concat(' ', substring($e, 3))"/>)</i>
          <xsl:apply-templates select="Description[. != '']"/>
        </li>
      </xsl:for-each>
    </ul>
  </xsl:template>

  <xsl:template match="UsedBy|Uses">
    <h3><xsl:if test="self::UsedBy">Used by</xsl:if><xsl:if test="self::Uses">Uses</xsl:if></h3>
    <ul class="list">
      <xsl:for-each select="Usage">
        <xsl:sort select="Type"/><xsl:sort select="Schema"/><xsl:sort select="ParentName"/><xsl:sort select="Name"/>
        <li>
          <xsl:value-of select="concat(Type, ' ')"/>
          <xsl:choose>
            <xsl:when test="Type = 'Table' or Type = 'View' or Type = 'Procedure' or Type = 'Function'">
              <xsl:call-template name="link"><xsl:with-param name="s" select="Schema"/><xsl:with-param name="n" select="Name"/></xsl:call-template>
            </xsl:when>
            <xsl:when test="Type = 'Trigger' and $base = ''">
              <xsl:call-template name="link"><xsl:with-param name="s" select="Schema"/><xsl:with-param name="n" select="Name"/><xsl:with-param name="t" select="Name"/></xsl:call-template>
            </xsl:when>
            <xsl:otherwise><b><xsl:value-of select="concat(Schema, '.', Name)"/></b></xsl:otherwise>
          </xsl:choose>
          <xsl:if test="ParentName != ''">
            <xsl:text> on </xsl:text>
            <xsl:call-template name="link"><xsl:with-param name="s" select="Schema"/><xsl:with-param name="n" select="ParentName"/></xsl:call-template>
          </xsl:if>
          <xsl:if test="Columns/Column">
            <ul><xsl:for-each select="Columns/Column"><xsl:sort select="."/><li><xsl:value-of select="."/></li></xsl:for-each></ul>
          </xsl:if>
        </li>
      </xsl:for-each>
    </ul>
  </xsl:template>
</xsl:stylesheet>
