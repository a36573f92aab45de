/*
 * Holds the whole WPF markup for the main window as one string constant. The markup defines a
 * borderless window, a colour palette, control styles, and a four-row layout: a custom title bar,
 * an update bar that starts collapsed, a scrolling column of settings cards, and a status line. A
 * full-window onboarding panel also starts collapsed and is drawn over all four rows when shown.
 * The markup declares no event handlers, bindings or x:Class, so any behaviour has to be attached
 * from outside, and the x:Name values are the only handles for it.
 */
namespace Ortak
{
    /// <summary>
    /// Static holder with no fields or methods beyond the constant, so it carries no state and is
    /// never instantiated. Renaming or removing any x:Name in the markup changes what outside code
    /// can find, even though this class still compiles.
    /// </summary>
    internal static class MainWindowXaml
    {
        /// <summary>
        /// Attribute values use single quotes because this is a verbatim string, where a bare
        /// double quote would end the literal unless it were doubled. WindowStyle None removes the
        /// system caption, so TitleBar, BtnMin and BtnClose stand in for it and do nothing until
        /// wired up. StaticResource lookups resolve in document order, so Btn must stay above
        /// BtnPrimary, BtnGhost and every button that uses it. The unkeyed TextBox, ComboBox,
        /// RadioButton and CheckBox styles apply to every such control here. Onboard is declared
        /// last with Grid.RowSpan 4, so when made visible it covers everything before it.
        /// </summary>
        public const string Xaml = @"
<Window xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'
        xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'
        Title='Ortak' Height='720' Width='860'
        WindowStyle='None' AllowsTransparency='False' ResizeMode='CanResize'
        WindowStartupLocation='CenterScreen' Background='#14202B'
        FontFamily='Segoe UI' UseLayoutRounding='True' SnapsToDevicePixels='True'>

  <Window.Resources>

    <!-- ============ boje ============ -->
    <SolidColorBrush x:Key='Bg'        Color='#14202B'/>
    <SolidColorBrush x:Key='Panel'     Color='#1B2733'/>
    <SolidColorBrush x:Key='Card'      Color='#22303E'/>
    <SolidColorBrush x:Key='Line'      Color='#2E3F4F'/>
    <SolidColorBrush x:Key='Text'      Color='#E6EDF3'/>
    <SolidColorBrush x:Key='Muted'     Color='#8FA3B5'/>
    <SolidColorBrush x:Key='Faint'     Color='#66798B'/>
    <SolidColorBrush x:Key='Accent'    Color='#FF7300'/>
    <SolidColorBrush x:Key='Ok'        Color='#3FB950'/>
    <SolidColorBrush x:Key='Warn'      Color='#D29922'/>
    <SolidColorBrush x:Key='Bad'       Color='#F85149'/>

    <!-- ============ dugmad ============ -->
    <Style x:Key='Btn' TargetType='Button'>
      <Setter Property='Foreground' Value='#E6EDF3'/>
      <Setter Property='Background' Value='#2A3A4A'/>
      <Setter Property='BorderThickness' Value='0'/>
      <Setter Property='Padding' Value='14,8'/>
      <Setter Property='FontSize' Value='13'/>
      <Setter Property='Cursor' Value='Hand'/>
      <Setter Property='Template'>
        <Setter.Value>
          <ControlTemplate TargetType='Button'>
            <Border x:Name='b' Background='{TemplateBinding Background}' CornerRadius='7'
                    Padding='{TemplateBinding Padding}' SnapsToDevicePixels='True'>
              <ContentPresenter HorizontalAlignment='Center' VerticalAlignment='Center'/>
            </Border>
            <ControlTemplate.Triggers>
              <Trigger Property='IsMouseOver' Value='True'>
                <Setter TargetName='b' Property='Opacity' Value='0.86'/>
              </Trigger>
              <Trigger Property='IsEnabled' Value='False'>
                <Setter TargetName='b' Property='Opacity' Value='0.4'/>
              </Trigger>
            </ControlTemplate.Triggers>
          </ControlTemplate>
        </Setter.Value>
      </Setter>
    </Style>

    <Style x:Key='BtnPrimary' TargetType='Button' BasedOn='{StaticResource Btn}'>
      <Setter Property='Background' Value='#FF7300'/>
      <Setter Property='Foreground' Value='#FFFFFF'/>
      <Setter Property='FontWeight' Value='SemiBold'/>
      <Setter Property='Padding' Value='18,11'/>
      <Setter Property='FontSize' Value='14'/>
    </Style>

    <Style x:Key='BtnGhost' TargetType='Button' BasedOn='{StaticResource Btn}'>
      <Setter Property='Background' Value='#243342'/>
      <Setter Property='Foreground' Value='#8FA3B5'/>
      <Setter Property='Padding' Value='11,6'/>
      <Setter Property='FontSize' Value='12'/>
    </Style>

    <Style x:Key='BtnTitle' TargetType='Button'>
      <Setter Property='Foreground' Value='#8FA3B5'/>
      <Setter Property='Background' Value='Transparent'/>
      <Setter Property='BorderThickness' Value='0'/>
      <Setter Property='Width' Value='42'/>
      <Setter Property='Height' Value='32'/>
      <Setter Property='FontSize' Value='14'/>
      <Setter Property='Cursor' Value='Hand'/>
      <Setter Property='Template'>
        <Setter.Value>
          <ControlTemplate TargetType='Button'>
            <Border x:Name='b' Background='{TemplateBinding Background}'>
              <ContentPresenter HorizontalAlignment='Center' VerticalAlignment='Center'/>
            </Border>
            <ControlTemplate.Triggers>
              <Trigger Property='IsMouseOver' Value='True'>
                <Setter TargetName='b' Property='Background' Value='#2A3A4A'/>
                <Setter Property='Foreground' Value='#E6EDF3'/>
              </Trigger>
            </ControlTemplate.Triggers>
          </ControlTemplate>
        </Setter.Value>
      </Setter>
    </Style>

    <!-- ============ polja ============ -->
    <Style TargetType='TextBox'>
      <Setter Property='Background' Value='#1B2733'/>
      <Setter Property='Foreground' Value='#E6EDF3'/>
      <Setter Property='CaretBrush' Value='#FF7300'/>
      <Setter Property='BorderBrush' Value='#2E3F4F'/>
      <Setter Property='BorderThickness' Value='1'/>
      <Setter Property='Padding' Value='9,7'/>
      <Setter Property='FontSize' Value='13'/>
    </Style>

    <Style TargetType='ComboBox'>
      <Setter Property='Background' Value='#1B2733'/>
      <Setter Property='Foreground' Value='#E6EDF3'/>
      <Setter Property='BorderBrush' Value='#2E3F4F'/>
      <Setter Property='Padding' Value='8,6'/>
      <Setter Property='FontSize' Value='13'/>
    </Style>

    <Style TargetType='RadioButton'>
      <Setter Property='Foreground' Value='#E6EDF3'/>
      <Setter Property='FontSize' Value='13'/>
      <Setter Property='Margin' Value='0,0,0,4'/>
    </Style>

    <Style TargetType='CheckBox'>
      <Setter Property='Foreground' Value='#E6EDF3'/>
      <Setter Property='FontSize' Value='13'/>
    </Style>

    <!-- ============ tipografija ============ -->
    <Style x:Key='H1' TargetType='TextBlock'>
      <Setter Property='Foreground' Value='#E6EDF3'/>
      <Setter Property='FontSize' Value='19'/>
      <Setter Property='FontWeight' Value='SemiBold'/>
    </Style>
    <Style x:Key='H2' TargetType='TextBlock'>
      <Setter Property='Foreground' Value='#E6EDF3'/>
      <Setter Property='FontSize' Value='14'/>
      <Setter Property='FontWeight' Value='SemiBold'/>
      <Setter Property='Margin' Value='0,0,0,10'/>
    </Style>
    <Style x:Key='Lbl' TargetType='TextBlock'>
      <Setter Property='Foreground' Value='#8FA3B5'/>
      <Setter Property='FontSize' Value='12'/>
      <Setter Property='Margin' Value='0,0,0,4'/>
    </Style>
    <Style x:Key='Hint' TargetType='TextBlock'>
      <Setter Property='Foreground' Value='#66798B'/>
      <Setter Property='FontSize' Value='11.5'/>
      <Setter Property='TextWrapping' Value='Wrap'/>
      <Setter Property='Margin' Value='0,6,0,0'/>
    </Style>

    <!-- ============ kartica ============ -->
    <Style x:Key='CardBorder' TargetType='Border'>
      <Setter Property='Background' Value='#22303E'/>
      <Setter Property='CornerRadius' Value='11'/>
      <Setter Property='BorderBrush' Value='#2E3F4F'/>
      <Setter Property='BorderThickness' Value='1'/>
      <Setter Property='Padding' Value='20'/>
      <Setter Property='Margin' Value='0,0,0,14'/>
    </Style>

  </Window.Resources>

  <!-- ================= KOSTUR ================= -->
  <Grid>
    <Grid.RowDefinitions>
      <RowDefinition Height='46'/>   <!-- naslovna traka -->
      <RowDefinition Height='Auto'/> <!-- traka za ažuriranje -->
      <RowDefinition Height='*'/>    <!-- sadržaj -->
      <RowDefinition Height='30'/>   <!-- statusna traka -->
    </Grid.RowDefinitions>

    <!-- === naslovna traka === -->
    <Border x:Name='TitleBar' Grid.Row='0' Background='#14202B'>
      <Grid>
        <StackPanel Orientation='Horizontal' VerticalAlignment='Center' Margin='16,0,0,0'>
          <Border Width='22' Height='22' CornerRadius='6' Background='#FF7300' Margin='0,0,10,0'>
            <TextBlock Text='O' Foreground='#14202B' FontWeight='Bold' FontSize='13'
                       HorizontalAlignment='Center' VerticalAlignment='Center'/>
          </Border>
          <TextBlock Text='Ortak' Foreground='#E6EDF3' FontSize='14.5' FontWeight='SemiBold'
                     VerticalAlignment='Center'/>
          <TextBlock x:Name='TbVersion' Text='' Foreground='#66798B' FontSize='11.5'
                     VerticalAlignment='Center' Margin='10,2,0,0'/>
        </StackPanel>
        <StackPanel Orientation='Horizontal' HorizontalAlignment='Right'>
          <Button x:Name='BtnMin'   Style='{StaticResource BtnTitle}' Content='&#x2013;'/>
          <Button x:Name='BtnClose' Style='{StaticResource BtnTitle}' Content='&#x2715;'/>
        </StackPanel>
      </Grid>
    </Border>

    <!-- === traka: dostupno ažuriranje === -->
    <Border x:Name='UpdateBar' Grid.Row='1' Background='#2A2013' BorderBrush='#5A4520'
            BorderThickness='0,1,0,1' Padding='16,10' Visibility='Collapsed'>
      <Grid>
        <StackPanel Orientation='Horizontal' VerticalAlignment='Center'>
          <TextBlock Text='&#x2B06;' Foreground='#FF7300' FontSize='14' Margin='0,0,10,0' VerticalAlignment='Center'/>
          <TextBlock x:Name='TbUpdate' Foreground='#E6EDF3' FontSize='13' VerticalAlignment='Center'/>
        </StackPanel>
        <StackPanel Orientation='Horizontal' HorizontalAlignment='Right'>
          <Button x:Name='BtnUpdateLater' Style='{StaticResource BtnGhost}' Content='Ne sad' Margin='0,0,8,0'/>
          <Button x:Name='BtnUpdateNow'   Style='{StaticResource Btn}' Background='#FF7300'
                  Foreground='#FFFFFF' Content='Instaliraj' Padding='14,6'/>
        </StackPanel>
      </Grid>
    </Border>

    <!-- === sadržaj === -->
    <ScrollViewer Grid.Row='2' VerticalScrollBarVisibility='Auto' Padding='22,20,22,10'
                  Background='#1B2733'>
      <StackPanel x:Name='Content'>

        <!-- ===== 1. Mozak: Claude nalog ===== -->
        <Border Style='{StaticResource CardBorder}'>
          <StackPanel>
            <Grid Margin='0,0,0,12'>
              <TextBlock Text='Claude nalog' Style='{StaticResource H2}' Margin='0'/>
              <Button x:Name='BtnRefresh' Style='{StaticResource BtnGhost}' Content='Osveži'
                      HorizontalAlignment='Right'/>
            </Grid>
            <StackPanel Orientation='Horizontal' Margin='0,0,0,10'>
              <Ellipse x:Name='DotBrain' Width='9' Height='9' Fill='#66798B'
                       VerticalAlignment='Center' Margin='0,0,9,0'/>
              <TextBlock x:Name='TbBrain' Text='proveravam…' Foreground='#E6EDF3' FontSize='13'
                         VerticalAlignment='Center'/>
            </StackPanel>
            <StackPanel Orientation='Horizontal'>
              <Button x:Name='BtnGetClaude' Style='{StaticResource BtnGhost}' Content='Uzmi pretplatu' Margin='0,0,8,0'/>
              <Button x:Name='BtnInstall'   Style='{StaticResource BtnGhost}' Content='Instaliraj Claude Code' Margin='0,0,8,0'/>
              <Button x:Name='BtnSignIn'    Style='{StaticResource BtnGhost}' Content='Prijavi se'/>
            </StackPanel>
            <TextBlock Style='{StaticResource Hint}'
                       Text='Ortak koristi Claude pretplatu vaše firme. Pretplatu plaćate Anthropic-u direktno — mi je ne preprodajemo i nemamo pristup vašem nalogu.'/>
          </StackPanel>
        </Border>

        <!-- ===== 2. Pokretanje ===== -->
        <Border Style='{StaticResource CardBorder}'>
          <StackPanel>
            <TextBlock Text='Pokreni agenta' Style='{StaticResource H2}'/>
            <StackPanel Orientation='Horizontal'>
              <Button x:Name='BtnStart' Style='{StaticResource BtnPrimary}' Content='Pokreni Ortak' Margin='0,0,10,0'/>
              <Button x:Name='BtnCowork' Style='{StaticResource Btn}' Content='Otvori Cowork' Margin='0,0,10,0'/>
              <Button x:Name='BtnFolder' Style='{StaticResource Btn}' Content='Otvori radni folder'/>
            </StackPanel>
            <TextBlock x:Name='TbScopeNow' Style='{StaticResource Hint}' Text=''/>
          </StackPanel>
        </Border>

        <!-- ===== 3. Podešavanja ===== -->
        <Border Style='{StaticResource CardBorder}'>
          <StackPanel>
            <TextBlock Text='Podešavanja' Style='{StaticResource H2}'/>

            <TextBlock Text='Radni folder' Style='{StaticResource Lbl}'/>
            <Grid Margin='0,0,0,14'>
              <Grid.ColumnDefinitions>
                <ColumnDefinition Width='*'/>
                <ColumnDefinition Width='Auto'/>
              </Grid.ColumnDefinitions>
              <TextBox x:Name='TxWorkDir' Grid.Column='0'/>
              <Button x:Name='BtnBrowse' Grid.Column='1' Style='{StaticResource Btn}'
                      Content='Izaberi…' Margin='8,0,0,0'/>
            </Grid>

            <TextBlock Text='Nivo pristupa' Style='{StaticResource Lbl}'/>
            <RadioButton x:Name='RbFolder' GroupName='scope' Content='Samo radni folder  (preporučeno)'/>
            <RadioButton x:Name='RbFull'   GroupName='scope' Content='Ceo računar'/>
            <TextBlock x:Name='TbScopeExplain' Style='{StaticResource Hint}' Text=''/>

            <Rectangle Height='1' Fill='#2E3F4F' Margin='0,18,0,16'/>

            <Grid>
              <Grid.ColumnDefinitions>
                <ColumnDefinition Width='*'/>
                <ColumnDefinition Width='16'/>
                <ColumnDefinition Width='*'/>
              </Grid.ColumnDefinitions>
              <StackPanel Grid.Column='0'>
                <TextBlock Text='Naziv firme' Style='{StaticResource Lbl}'/>
                <TextBox x:Name='TxCompany'/>
              </StackPanel>
              <StackPanel Grid.Column='2'>
                <TextBlock Text='Delatnost' Style='{StaticResource Lbl}'/>
                <TextBox x:Name='TxField'/>
              </StackPanel>
            </Grid>

            <TextBlock Text='Mejl adresa' Style='{StaticResource Lbl}' Margin='0,14,0,4'/>
            <TextBox x:Name='TxEmail'/>
            <TextBlock Style='{StaticResource Hint}'
                       Text='Isti mejl unesite i u aplikaciju za govor-u-tekst — to je jedina veza između te aplikacije i Ortaka. Izdiktirani tekst tada stiže pravo na clipboard ovog računara.'/>

            <StackPanel Orientation='Horizontal' Margin='0,18,0,0'>
              <Button x:Name='BtnSave' Style='{StaticResource BtnPrimary}' Content='Sačuvaj' Margin='0,0,10,0'/>
              <TextBlock x:Name='TbSaved' Foreground='#3FB950' FontSize='12.5'
                         VerticalAlignment='Center' Text=''/>
            </StackPanel>
          </StackPanel>
        </Border>

        <!-- ===== 4. Petlja učenja ===== -->
        <Border Style='{StaticResource CardBorder}'>
          <StackPanel>
            <TextBlock Text='Petlja učenja' Style='{StaticResource H2}'/>
            <TextBlock Style='{StaticResource Hint}' Margin='0,0,0,12'
                       Text='Ortak beleži šta mu je u vašoj firmi nedostajalo — koji alat nije imao, oko čega ste se mučili, šta je morao sam da doda. Te beleške nam pomažu da napravimo bolju sledeću verziju za sve. Ništa ne napušta ovaj računar dok to sami ne uključite.'/>

            <TextBlock Text='Šta se šalje' Style='{StaticResource Lbl}'/>
            <ComboBox x:Name='CbLearning' Width='330' HorizontalAlignment='Left'>
              <ComboBoxItem Content='Ništa — sve ostaje na ovom računaru'/>
              <ComboBoxItem Content='Anonimno — vrsta praznine, oblast, težina'/>
              <ComboBoxItem Content='Anonimno + opis svojim rečima'/>
            </ComboBox>
            <TextBlock x:Name='TbLearnWarn' Style='{StaticResource Hint}' Text=''/>

            <StackPanel Orientation='Horizontal' Margin='0,14,0,0'>
              <Button x:Name='BtnSyncNow' Style='{StaticResource Btn}' Content='Pošalji sada' Margin='0,0,10,0'/>
              <Button x:Name='BtnOpenGaps' Style='{StaticResource BtnGhost}' Content='Pogledaj beleške' Margin='0,0,10,0'/>
              <TextBlock x:Name='TbLearnState' Foreground='#8FA3B5' FontSize='12.5'
                         VerticalAlignment='Center' Text=''/>
            </StackPanel>
          </StackPanel>
        </Border>

        <!-- ===== 5. Verzija i ažuriranje ===== -->
        <Border Style='{StaticResource CardBorder}'>
          <StackPanel>
            <TextBlock Text='Verzija' Style='{StaticResource H2}'/>
            <Grid>
              <Grid.ColumnDefinitions>
                <ColumnDefinition Width='Auto'/>
                <ColumnDefinition Width='*'/>
              </Grid.ColumnDefinitions>
              <StackPanel Grid.Column='0'>
                <TextBlock x:Name='TbAppVer'  Foreground='#E6EDF3' FontSize='13' Margin='0,0,0,5'/>
                <TextBlock x:Name='TbPackVer' Foreground='#E6EDF3' FontSize='13'/>
              </StackPanel>
              <StackPanel Grid.Column='1' Orientation='Horizontal' HorizontalAlignment='Right'
                          VerticalAlignment='Center'>
                <CheckBox x:Name='CkAutoUpdate' Content='Proveravaj sam' VerticalAlignment='Center' Margin='0,0,12,0'/>
                <Button x:Name='BtnCheckUpdate' Style='{StaticResource Btn}' Content='Proveri sada'/>
              </StackPanel>
            </Grid>
            <TextBlock x:Name='TbPackNotes' Style='{StaticResource Hint}' Text=''/>
          </StackPanel>
        </Border>

        <TextBlock Style='{StaticResource Hint}' Margin='2,0,0,20'
                   Text='Ortak je AI alat. Odgovore proveravajte pre nego što ih pošaljete napolje ili po njima donesete odluku.  ·  TalmeRex DOO'/>

      </StackPanel>
    </ScrollViewer>

    <!-- === statusna traka === -->
    <Border Grid.Row='3' Background='#14202B' BorderBrush='#2E3F4F' BorderThickness='0,1,0,0'>
      <TextBlock x:Name='TbStatus' Foreground='#66798B' FontSize='11.5'
                 VerticalAlignment='Center' Margin='16,0,0,0' Text='spreman'/>
    </Border>

    <!-- ================= PRVI EKRAN (onboarding) ================= -->
    <Border x:Name='Onboard' Grid.RowSpan='4' Background='#14202B' Visibility='Collapsed'>
      <Grid Margin='60,40,60,40'>
        <Grid.RowDefinitions>
          <RowDefinition Height='Auto'/>
          <RowDefinition Height='*'/>
          <RowDefinition Height='Auto'/>
        </Grid.RowDefinitions>

        <StackPanel Grid.Row='0' Margin='0,0,0,26'>
          <TextBlock Text='Dobrodošao, Ortak je skoro spreman' Style='{StaticResource H1}'/>
          <TextBlock Style='{StaticResource Hint}' Margin='0,8,0,0' FontSize='13'
                     Text='Tri koraka, jednom zauvek. Mozak agenta je Claude pretplata vaše firme — plaćate je Anthropic-u direktno.'/>
        </StackPanel>

        <StackPanel Grid.Row='1'>

          <Border Style='{StaticResource CardBorder}'>
            <Grid>
              <Grid.ColumnDefinitions>
                <ColumnDefinition Width='Auto'/>
                <ColumnDefinition Width='*'/>
                <ColumnDefinition Width='Auto'/>
              </Grid.ColumnDefinitions>
              <Ellipse x:Name='Dot1' Grid.Column='0' Width='10' Height='10' Fill='#66798B'
                       VerticalAlignment='Center' Margin='0,0,14,0'/>
              <StackPanel Grid.Column='1'>
                <TextBlock Text='1.  Claude pretplata' Foreground='#E6EDF3' FontSize='14' FontWeight='SemiBold'/>
                <TextBlock x:Name='TbStep1' Style='{StaticResource Hint}' Margin='0,4,0,0'
                           Text='Firma uzima Claude Pro ili Team nalog kod Anthropic-a.'/>
              </StackPanel>
              <Button x:Name='BtnStep1' Grid.Column='2' Style='{StaticResource Btn}' Content='Uzmi Claude'/>
            </Grid>
          </Border>

          <Border Style='{StaticResource CardBorder}'>
            <Grid>
              <Grid.ColumnDefinitions>
                <ColumnDefinition Width='Auto'/>
                <ColumnDefinition Width='*'/>
                <ColumnDefinition Width='Auto'/>
              </Grid.ColumnDefinitions>
              <Ellipse x:Name='Dot2' Grid.Column='0' Width='10' Height='10' Fill='#66798B'
                       VerticalAlignment='Center' Margin='0,0,14,0'/>
              <StackPanel Grid.Column='1'>
                <TextBlock Text='2.  Claude Code na ovom računaru' Foreground='#E6EDF3' FontSize='14' FontWeight='SemiBold'/>
                <TextBlock x:Name='TbStep2' Style='{StaticResource Hint}' Margin='0,4,0,0'
                           Text='Zvanični Anthropic instaler. Ne traži Node.js.'/>
              </StackPanel>
              <Button x:Name='BtnStep2' Grid.Column='2' Style='{StaticResource Btn}' Content='Instaliraj'/>
            </Grid>
          </Border>

          <Border Style='{StaticResource CardBorder}'>
            <Grid>
              <Grid.ColumnDefinitions>
                <ColumnDefinition Width='Auto'/>
                <ColumnDefinition Width='*'/>
                <ColumnDefinition Width='Auto'/>
              </Grid.ColumnDefinitions>
              <Ellipse x:Name='Dot3' Grid.Column='0' Width='10' Height='10' Fill='#66798B'
                       VerticalAlignment='Center' Margin='0,0,14,0'/>
              <StackPanel Grid.Column='1'>
                <TextBlock Text='3.  Prijava' Foreground='#E6EDF3' FontSize='14' FontWeight='SemiBold'/>
                <TextBlock x:Name='TbStep3' Style='{StaticResource Hint}' Margin='0,4,0,0'
                           Text='Otvara se pretraživač, prijavite se svojim nalogom.'/>
              </StackPanel>
              <Button x:Name='BtnStep3' Grid.Column='2' Style='{StaticResource Btn}' Content='Prijavi se'/>
            </Grid>
          </Border>

        </StackPanel>

        <Grid Grid.Row='2'>
          <TextBlock x:Name='TbOnbStatus' Foreground='#66798B' FontSize='12'
                     VerticalAlignment='Center'/>
          <Button x:Name='BtnOnbDone' Style='{StaticResource BtnPrimary}' Content='Nastavi'
                  HorizontalAlignment='Right'/>
        </Grid>
      </Grid>
    </Border>

  </Grid>
</Window>";
    }
}
