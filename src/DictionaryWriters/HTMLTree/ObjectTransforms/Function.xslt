<?xml version="1.0" encoding="utf-8"?>
<!-- The page of one function. -->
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
        <xsl:apply-templates select="Function"/>
        <xsl:call-template name="notes"/>
      </body>
    </html>
  </xsl:template>

  <xsl:template name="head">
    <xsl:param name="kind"/>
    <h2 id="{Schema}.{Name}"><xsl:value-of select="concat($kind, ' ', Schema, '.', Name)"/><xsl:call-template name="rows"/></h2>
    <xsl:apply-templates select="Description[. != '']"/>
  </xsl:template>

  <xsl:template match="Parameters">
    <xsl:variable name="out" select="count(../self::Procedure)"/>
    <xsl:if test="not(Parameter)"><p class="desc">No parameters.</p></xsl:if>
    <xsl:if test="Parameter">
      <table class="grid">
        <tr><th>Parameter</th><th>Data Type</th><th>Default</th><xsl:if test="$out"><th>Is Output</th></xsl:if></tr>
        <xsl:for-each select="Parameter">
          <xsl:sort select="Position" data-type="number"/>
          <tr>
            <td><xsl:value-of select="Name"/></td><td><xsl:value-of select="DataType"/></td><td class="c"><xsl:value-of select="DefaultValue"/></td>
            <xsl:if test="$out"><td class="c"><xsl:if test="IsOutput = 'true'">X</xsl:if></td></xsl:if>
          </tr>
          <xsl:apply-templates select="Description[. != '']" mode="row"><xsl:with-param name="span" select="3 + $out"/></xsl:apply-templates>
        </xsl:for-each>
      </table>
    </xsl:if>
  </xsl:template>

  <!-- The first result set, as a grid. -->
  <xsl:template match="Results">
    <h3>Result</h3>
    <table class="grid">
      <tr><th>Column</th><th>Data Type</th><th>Nullable</th></tr>
      <xsl:for-each select="Result">
        <xsl:sort select="Position" data-type="number"/>
        <xsl:if test="position() = 1">
          <xsl:for-each select="Columns/Column">
            <xsl:sort select="Position" data-type="number"/>
            <tr>
              <td><xsl:value-of select="Name"/><xsl:if test="not(Name != '')">(No column name)</xsl:if></td>
              <td><xsl:value-of select="DataType"/></td><td class="c"><xsl:if test="IsNullable = 'true'">X</xsl:if></td>
            </tr>
          </xsl:for-each>
        </xsl:if>
      </xsl:for-each>
    </table>
  </xsl:template>

  <xsl:template match="Function">
    <xsl:variable name="kind">
      <xsl:if test="IsTableValued = 'true' and IsInlineTableValued = 'true'">Inline Table Valued Function</xsl:if>
      <xsl:if test="IsTableValued = 'true' and IsInlineTableValued != 'true'">Multistatement Table Valued Function</xsl:if>
      <xsl:if test="IsTableValued != 'true'">Scalar Function</xsl:if>
    </xsl:variable>
    <div class="object">
      <xsl:call-template name="head"><xsl:with-param name="kind" select="normalize-space($kind)"/></xsl:call-template>
      <xsl:apply-templates select="Parameters"/>
      <xsl:if test="IsTableValued = 'true'"><xsl:apply-templates select="Results[Result]"/></xsl:if>
      <xsl:if test="IsTableValued != 'true' and Results/Result">
        <h3>Result</h3>
        <table class="grid">
          <tr><th>Data Type</th><th>Nullable</th></tr>
          <tr><td><xsl:value-of select="Results/Result[1]/Columns/Column[1]/DataType"/></td><td class="c"><xsl:if test="Results/Result[1]/Columns/Column[1]/IsNullable = 'true'">X</xsl:if></td></tr>
        </table>
      </xsl:if>
      <xsl:apply-templates select="UsedBy[Usage]"/>
      <xsl:apply-templates select="Uses[Usage]"/>
    </div>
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
